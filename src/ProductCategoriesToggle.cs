/*
 * Category entry with a coloured border, used as one item in a level of the category list.
 * SetToggle stores the category and level and shows the Popup_Sprite only when the category has
 * children, narrowing the label from 206 to 179 and shifting it 10 to the left. It then passes the
 * name through GameUtility.LabelWarp and resets the toggle to off. A click turns the toggle on and
 * calls OnMouseClick, while setting Value only changes the border colour.
 */
using UnityEngine;
using com.sytelor;

public class ProductCategoriesToggle : MonoBehaviour
{
	public onMouseClick OnMouseClick;
	
	[SerializeField]
	private Color32
		_activeColor;
	[SerializeField]
	private Color32
		_inactiveColor;

	private UILabel _nameLabel;
	private UISprite _borderSprite;
	private UISprite _popupSprite;

	private GoodsClassItemModel _categories;
	private int _level;
	private bool _value;

	#region Get Modifier
	
	public GoodsClassItemModel
		Categories {
		get {
			return _categories;
		}
	}
	
	public int
		Level {
		get {
			return _level;
		}
	}
	
	public bool
		Value {
		get {
			return _value;
		}
		set {
			_value = value;
			SwitchToggle (_value);
		}
	}
	
	#endregion
	
	public delegate void onMouseClick (ProductCategoriesToggle eventObj);
	
	#region Init and Update

	void Awake ()
	{
		InitWidgets ();
	}

	private void InitWidgets ()
	{
		_nameLabel = GetComponentInChildren <UILabel> ();
		_borderSprite = GameUtility.FindChild (transform, "Border_Sprite").GetComponent <UISprite> ();
		// SwitchToggle touches only _borderSprite, so it can run before _popupSprite is looked up.
		SwitchToggle (false);
		_popupSprite = GameUtility.FindChild (transform, "Popup_Sprite").GetComponent <UISprite> ();
	}

	#endregion

	void OnClick ()
	{
		if (UICamera.currentTouchID == -2)
			return;
		// Clicks on an entry that is already on, or that has no listener attached, change nothing.
		if (!_value) {
			if (OnMouseClick != null) {
				SwitchToggle (true);
				_value = true;
				OnMouseClick (this);
			}
		} else {
			return;
		}
	}

	/// <summary>
	/// Sets the toggle's categories and level .
	/// </summary>
	/// <param name="categories">Product Categories.</param>
	/// <param name="level">Category of the Level.</param>
	public void SetToggle (GoodsClassItemModel categories, int level)
	{
		_categories = categories;
		_level = level;
		if (categories.stc_children != null && categories.stc_children.Count > 0) {
			_popupSprite.gameObject.SetActive (true);
			_nameLabel.width = 179;
			_nameLabel.transform.localPosition = new Vector3 (-10, 0, 0);
		} else {
			_popupSprite.gameObject.SetActive (false);
			_nameLabel.width = 206;
			_nameLabel.transform.localPosition = new Vector3 (0, 0, 0);
		}
		_nameLabel.text = _categories.stc_name;
		GameUtility.LabelWarp (_nameLabel, _nameLabel.text);
		// Rebinding a toggle that was on turns it off, so a reused entry starts unselected.
		if (_value) {
			SwitchToggle (false);
			_value = false;
		}
	}

	/// <summary>
	/// Switchs the toggle's activation or disactivation .
	/// </summary>
	/// <param name="v">If set to <c>true</c> v.</param>
	private void SwitchToggle (bool v)
	{
		if (v) {
			_borderSprite.color = _activeColor;
		} else {
			_borderSprite.color = _inactiveColor;
		}
	}
}
