/*
 * Category entry button for one level of a goods-class tree. SetToggle binds a category and its
 * level, shows a Popup_Sprite arrow only when the category has children, and resets the toggle to
 * off. A click turns it on and notifies OnMouseClick, while setting Value recolours it without
 * firing the delegate. Label and arrow colours come from the serialized active and inactive
 * colours.
 */
using UnityEngine;
using com.sytelor;

public class GoodClassToggle : MonoBehaviour
{
	public onMouseClick OnMouseClick;
	
	[SerializeField]
	private Color32
		_activeColor;
	[SerializeField]
	private Color32
		_inactiveColor;
	
	private UILabel _nameLabel;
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

	public delegate void onMouseClick (GoodClassToggle eventObj);

	#region Init and Update

	void Awake ()
	{
		InitWidgets ();
	}

	private void InitWidgets ()
	{
		_nameLabel = GetComponentInChildren <UILabel> ();
		_popupSprite = GameUtility.FindChild (transform, "Popup_Sprite").GetComponent <UISprite> ();
		SwitchToggle (false);
	}

	#endregion

	void OnClick ()
	{
		if (UICamera.currentTouchID == -2)
			return;
		// A toggle that is already on ignores clicks. With no listener attached, the state stays
		// unchanged as well.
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
			// A category with children gets a narrower label shifted 10 to the left, which leaves
			// room for the arrow.
			_nameLabel.width = 179;
			_nameLabel.transform.localPosition = new Vector3 (-10, 0, 0);
		} else {
			_popupSprite.gameObject.SetActive (false);
			_nameLabel.width = 206;
			_nameLabel.transform.localPosition = new Vector3 (0, 0, 0);
		}
		_nameLabel.text = _categories.stc_name;
		// The arrow sits 25 units past the label width: 179 + 25 = 204 with children, and 206 + 25
		// = 231 without.
		_popupSprite.transform.localPosition = new Vector3 (_nameLabel.width + 25, 0, 0);
		if (_value) {
			// Rebinding a toggle that was on turns it off, so a reused entry starts unselected.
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
			_nameLabel.color = _activeColor;
			_popupSprite.color = _activeColor;
			// A negative x scale mirrors the arrow horizontally to mark the on state.
			_popupSprite.transform.localScale = new Vector3(-1, 1, 1);
		} else {
			_nameLabel.color = _inactiveColor;
			_popupSprite.color = _inactiveColor;
			_popupSprite.transform.localScale = Vector3.one;
		}
	}
}
