using UnityEngine;
using System;
using System.Collections.Generic;

using com.sytelor;

using UIFrameWork;

/// <summary>
/// Popup with a category picker up to three levels deep; the first and second close buttons act as
/// breadcrumbs back to the upper levels.
/// </summary>
public class WindowProductCategories : BaseWindow
{
	#region Attribute

	public static WindowProductCategories Instance;
	
	#endregion

	#region Widgets

	private  TweenAlpha _blackTween;
	private  TweenAlpha _alphTween;
	private  TweenPosition _posTween;

	private  WindowWidget _blackButton; 
	private  WindowWidget _closeButton;

	private  CategoriesCloseButton _firstCloseButton;
	private  CategoriesCloseButton _secondCloseButton;

	private  UILabel _titleLabel;
	private  UIGrid  _categoriesGrid;

	#endregion

	#region Variables

	private ProductCategoriesToggle _currentToggle;

	[HideInInspector]
	public bool
		IsMain = false;

	private string
		_back;
	private string
		_productCenter;

	#endregion

	#region MethodOverride

	protected override void SetWindowID ()
	{
		this.ID = WindowID.WindowID_ProductCategories;
	}
	
	protected override void InitWindowOnAwake ()
	{
		base.InitWindowOnAwake ();
		this.Type = WindowType.Normal;
		Instance = this;
	}
	
	#endregion
	
	#region Init
	
	void Start ()
	{
		ModelManager.onLogoutEvent += OnCloseWindow;
		InitWidgets ();
		// Plays the opening animation; reversing the same tweens closes the popup.
		SwitchTweeners (true);
		ModelInfo.GetGoodsClass ((KeyValuePair<bool, GoodsClassResponseModel> goodClassKV)=>{
			if (goodClassKV.Key) {
				if (goodClassKV.Value.list != null && goodClassKV.Value.list.Count > 0) {
					// Level 0 lists the top categories; each deeper call passes level + 1.
					InsProSeries (goodClassKV.Value.list, 0);
				}
			}
		}, false);
	}

	private void InitWidgets ()
	{
		_blackTween = GameUtility.FindChild (transform, "Black_Button").GetComponent <TweenAlpha> ();
		_alphTween = GameUtility.FindChild (transform, "ProductCategories_Bg").GetComponent <TweenAlpha> ();
		_posTween = GameUtility.FindChild (transform, "ProductCategories_Bg").GetComponent <TweenPosition> ();

		_titleLabel = GameUtility.FindChild (transform, "Title_Label").GetComponent <UILabel> ();

		_blackButton = GetWidget ("Black_Button");
		if (_blackButton != null) {
			_blackButton.OnMouseClick = OnBlackButtonClick;
		}
		_closeButton = GetWidget ("Close_Button");
		if (_closeButton != null) {
			_closeButton.OnMouseClick = OnCloseButtonClick;
		}

		_firstCloseButton = GameUtility.FindChild (transform, "FirstCategories_Button").GetComponent <CategoriesCloseButton> ();
		if (_firstCloseButton != null) {
			_firstCloseButton.OnMouseClick = OnFirstCloseButtonClick;
			_firstCloseButton.gameObject.SetActive (false);
		}
		_secondCloseButton = GameUtility.FindChild (transform, "SecondCategories_Button").GetComponent <CategoriesCloseButton> ();
		if (_secondCloseButton != null) {
			_secondCloseButton.OnMouseClick = OnSecondCloseButtonClick;
			_secondCloseButton.gameObject.SetActive (false);
		}

		_categoriesGrid = GameUtility.FindChild (transform, "Categories_Grid").GetComponent <UIGrid> ();
	}

	/// <summary>
	/// Switchs the tweeners with direction is Forward or back. 
	/// </summary>
	/// <param name="isForward">If set to <c>true</c> is forward.</param>
	public void SwitchTweeners (bool isForward)
	{
		if (isForward) {
			_blackTween.PlayForward ();
			_alphTween.PlayForward ();
			_posTween.PlayForward ();
		} else {
			_blackTween.PlayReverse ();
			_alphTween.PlayReverse ();
			_posTween.PlayReverse ();
		}
	}
	
	void OnBlackButtonClick (WindowWidget eventObj)
	{
		SwitchTweeners (false);
	}
	
	void OnCloseButtonClick (WindowWidget eventObj)
	{
		SwitchTweeners (false);
	}

	/// <summary>
	/// Handle event when Close Button of first Category is Click .
	/// </summary>
	/// <param name="eventObj">Event object.</param>
	void OnFirstCloseButtonClick (CategoriesCloseButton eventObj)
	{
		// If a second-level breadcrumb is shown it is removed as well, since going back to the top
		// discards both levels.
		if (_secondCloseButton.gameObject.activeSelf) {
			_secondCloseButton.gameObject.SetActive (false);
			_firstCloseButton.SwitchNextIcon (false);
		}
		_firstCloseButton.gameObject.SetActive (false);
		_titleLabel.gameObject.SetActive (true);
		ModelInfo.GetGoodsClass ((KeyValuePair<bool, GoodsClassResponseModel> goodClassKV)=>{
			if (goodClassKV.Key) {
				if (goodClassKV.Value.list != null && goodClassKV.Value.list.Count > 0) {
					InsProSeries (goodClassKV.Value.list, 0);
				}
			}
		}, false);
		// Passes null to the main window, which stands for no category being selected.
		if (IsMain) {
			WindowMain.Instance.CategoryButtonAction(null);
		}
	}

	/// <summary>
	/// Handle event when Close Button of second Category is Click .
	/// </summary>
	/// <param name="eventObj">Event object.</param>
	void OnSecondCloseButtonClick (CategoriesCloseButton eventObj)
	{
		_secondCloseButton.gameObject.SetActive (false);
		_firstCloseButton.SwitchNextIcon (false);
		// The first breadcrumb's category rebuilds the level 1 list, so it must have been set when
		// that breadcrumb was shown.
		InsProSeries(_firstCloseButton.Categories.stc_children, 1);
		if (IsMain) {
			WindowMain.Instance.CategoryButtonAction(_firstCloseButton.Categories);
		}
	}

	/// <summary>
	/// Instantiates and init all products series.
	/// </summary>
	/// <param name="categories">Categories.</param>
	/// <param name="level">The Level of Categories is effect to Init Product Series or Close Categories.</param>
	public void InsProSeries (List<GoodsClassItemModel> categories, int level = 0)
	{
		string url = WindowResourceDefine.ItemDir + WindowResourceDefine.itemPath [ItemID.ItemID_ProductSeries];
		GameObject itemTmp = Resources.Load <GameObject> (url);
		int itemCount = categories.Count;
		// Rebuilding the grid reuses items through SetToggle, which clears each item's selected
		// state.
		GameUtility.InstantiatePrefabList (itemCount, _categoriesGrid.transform, itemTmp, (GameObject obj, int index)=>{
			ProductCategoriesToggle categoriesToggle = obj.GetComponent <ProductCategoriesToggle> ();
			categoriesToggle.SetToggle (categories [index], level);
			categoriesToggle.OnMouseClick = OnCategoriesToggleClick;
		});
		// Asks the grid to lay out the new items on its next update.
		_categoriesGrid.repositionNow = true;
	}

	/// <summary>
	/// Handle event when Product Categories Toggle is Click .
	/// </summary>
	/// <param name="eventObj">Event object.</param>
	void OnCategoriesToggleClick (ProductCategoriesToggle eventObj)
	{
		// Only one toggle stays selected; the previous one is cleared before the new one takes
		// over.
		if (_currentToggle != null && _currentToggle != eventObj) {
			_currentToggle.Value = false;
		}
		_currentToggle = eventObj;
		if (eventObj.Level == 0) {
			if (!_firstCloseButton.gameObject.activeSelf) {
				_titleLabel.gameObject.SetActive (false);
				_firstCloseButton.gameObject.SetActive (true);
				_firstCloseButton.SwitchNextIcon (false);
			}
			_firstCloseButton.Categories = eventObj.Categories;
			if (IsMain) {
				WindowMain.Instance.CategoryButtonAction (_firstCloseButton.Categories);
			}
		} else if (eventObj.Level == 1) {
			if (!_secondCloseButton.gameObject.activeSelf) {
				_firstCloseButton.SwitchNextIcon (true);
				_secondCloseButton.gameObject.SetActive (true);
			}
			_secondCloseButton.Categories = eventObj.Categories;
			if (IsMain) {
				WindowMain.Instance.CategoryButtonAction (eventObj.Categories);
			}
		} else if (eventObj.Level == 2) {
			if (IsMain) {
				WindowMain.Instance.CategoryButtonAction(eventObj.Categories);
			}
		} else {
			// Levels above 2 are not handled, so a click there changes nothing beyond the
			// selection above.
			return;
		}
		if (eventObj.Categories.stc_children != null && eventObj.Categories.stc_children.Count > 0) {
			InsProSeries(eventObj.Categories.stc_children, eventObj.Level + 1);
			// Once a list of children replaces the grid the selected toggle has gone, so no toggle
			// is tracked at the new level.
			_currentToggle = null;
		} else {
			if (!IsMain) {
				// A leaf choice closes the picker only when it is not used inside the main window.
				SwitchTweeners (false);
			}
		}
	}

	/// <summary>
	/// Handle event when Back Button of Product Categories is Click .
	/// </summary>
	public void OnCategoryBackClick ()
	{
		// Determine whether there exist a category is inited.
		if (_currentToggle != null) {
			// [Determine whether the current level is TOP level] => [init first category.]
			if (_currentToggle.Level == 0) {
				OnFirstCloseButtonClick (_firstCloseButton);
			} else if (_currentToggle.Level == 1) {
				OnSecondCloseButtonClick (_secondCloseButton);
			}
			// Clears the selection here as well, in case the grid was not rebuilt.
			_currentToggle.Value = false ;
			_currentToggle = null;
			return;
		} else {
			// Determine Second category Button of Toggle is Active .
			if (_secondCloseButton.gameObject.activeSelf) {
				// [Init first category.]
				OnSecondCloseButtonClick (_secondCloseButton);
				return;
			} // Determine the first category Button of Toggle is Active .
			else if (_firstCloseButton.gameObject.activeSelf) {
				// [Init Top category.]
				OnFirstCloseButtonClick (_firstCloseButton);
				return;
			}
		}
	}
	
	#endregion
	
	/// <summary>
	/// Close Current Window on Logout Event .
	/// </summary>
	private void OnCloseWindow ()
	{
		WindowManager.Instance.CloseWindow (ID);
	}
	
	void OnDestroy ()
	{
		ModelManager.onLogoutEvent -= OnCloseWindow;
	}
}
