/*
 * Header button for the selected category at one level. Assigning Categories writes the category's
 * stc_name into the child Name_Label, and a click is passed to the OnMouseClick delegate.
 * SwitchNextIcon shows the child Next_Sprite arrow and disables this component in the same step,
 * while IsActive only switches the BoxCollider.
 */
using UnityEngine;
using com.sytelor;

public class CategoriesCloseButton : MonoBehaviour
{
	public onMouseClick OnMouseClick;
	
	private UILabel _nameLabel;
	private UISprite _nextSprite;
	
	private BoxCollider _collider;
	
	private GoodsClassItemModel _categories;

	#region Get Modifier
	
	public GoodsClassItemModel
		Categories {
		get {
			return _categories;
		}
		set {
			_categories = value;
			_nameLabel.text = _categories.stc_name;
		}
	}
	
	#endregion
	
	public bool
		IsActive {
		set {
			SetActive (value);
		}
	}
	
	public delegate void onMouseClick (CategoriesCloseButton eventObj);
	
	#region Init and Update
	
	void Awake ()
	{
		_nameLabel = GameUtility.FindChild(transform, "Name_Label").GetComponent<UILabel>();
		_nextSprite = GameUtility.FindChild (transform, "Next_Sprite").GetComponent <UISprite> ();
		if (_nextSprite != null) {
			// The arrow starts hidden, and only SwitchNextIcon shows it again.
			_nextSprite.gameObject.SetActive (false);
		}
		_collider = GetComponent<BoxCollider>();
	}
	
	#endregion
	
	void OnClick ()
	{
		// Clicks with NGUI touch ID -2, the right mouse button, are ignored.
		if (UICamera.currentTouchID == -2)
			return;
		if (OnMouseClick != null) {
			OnMouseClick (this);
		}
	}

	/// <summary>
	/// Switchs the next icon .
	/// </summary>
	/// <param name="isShow">If set to <c>true</c> is show.</param>
	public void SwitchNextIcon (bool isShow)
	{
		_nextSprite.gameObject.SetActive (isShow);
		this.enabled = !isShow;
	}
	
	private void SetActive (bool isActive)
	{
		_collider.enabled = isActive;
	}
}
