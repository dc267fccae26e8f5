/*
 * Product detail window. Assigning Product binds every widget and fills it from the product model,
 * and images and favourite state arrive later through callbacks. The collect toggle adds the
 * product to favourites or removes it through ModelInfo. It then fetches the favourites list again
 * and refreshes the source view when the window was opened from one. Taps on the product image and
 * the effect image open the full-view and display windows, and a logout event closes this window.
 */
using UnityEngine;
using System.Collections.Generic;

using UIFrameWork;
using com.sytelor;

public class WindowProduct : BaseWindow
{
	#region Attribute

	/// <summary>
	/// Set in InitWindowOnAwake to the instance that woke most recently.
	/// </summary>
	public static WindowProduct Instance;

	#endregion

	#region Widgets

	private WindowWidget _backButton;
	private WindowWidget _collectButton;
	private WindowWidget _textureButton;
	private UITexture _productTexture;
	private UITexture _effectTexture;
	private UILabel _effectLabel;
	private UILabel _productModelLabel;
	private UILabel _seriesLabel;
	private UILabel _sizeLabel;
	private UILabel _useLabel;
	private UILabel _priceLabel;
	private UILabel _collectLabel;
	private UIToggle _favoriteToggle;

	private GameObject _fullPage;

	#endregion

	#region Variable

	private List<string> _efftctTexUrls = null;
	private GoodsCommonItemModel _product;
	private WindowID _fromWindowID;

	/// <summary>
	/// Written only by the 1024 image callback in ShowProductDetails, and only when a texture
	/// passes its checks.
	/// </summary>
	[HideInInspector]
	public Texture2D
		Image;

	#endregion

	#region MethodOverride

	protected override void SetWindowID ()
	{
		this.ID = WindowID.WindowID_Product;
	}

	protected override void InitWindowOnAwake ()
	{
		base.InitWindowOnAwake ();
		Instance = this;
		this.Type = WindowType.Normal;
	}
	
	void Start ()
	{
		ModelManager.onLogoutEvent += OnCloseWindow;
	}
	
	#endregion
	
	#region Get Modifier
	
	/// <summary>
	/// Set Good Information to Show .
	/// </summary>
	public GoodsCommonItemModel
		Product {
		get {
			return _product;
		}
		set {
			_product = value;
			// InitWidgets must run first because ShowProductDetails writes into the widgets it
			// looks up. Every Product assignment repeats both steps.
			InitWidgets ();
			ShowProductDetails ();
		}
	}
	
	public WindowID
		FromWindowID {
		get {
			return _fromWindowID;
		}
		set {
			_fromWindowID = value;
		}
	}
	
	#endregion
	
	#region Init Texts
	
	public bool isMain = false;
	
	#endregion
	
	#region Init and Update

	/// <summary>
	/// Initializes the widgets.
	/// </summary>
	private void InitWidgets ()
	{
		_backButton = GetWidget ("Back_Button");
		if (_backButton != null) {
			// Handlers are assigned with = rather than +=, so setting Product again replaces them
			// instead of stacking duplicates.
			_backButton.OnMouseClick = OnBackButtonClick;
		}
		_collectButton = GetWidget ("Collect_Toggle");
		if (_collectButton != null) {
			_collectButton.OnMouseClick = OnCollectButtonClick;
		}
		_textureButton = GetWidget ("Product_Texture");
		if (_textureButton != null) {
			_textureButton.OnMouseClick = OnTextureButtonClick;
		}
		_productTexture = GameUtility.FindChild (transform, "Product_Texture").GetComponent <UITexture> ();
		_effectTexture = GameUtility.FindChild (transform, "Effect_Texture").GetComponent <UITexture> ();
		if (_effectTexture != null) {
			UIEventListener.Get (_effectTexture.gameObject).onClick = OnEffectClick;
			// The effect image starts hidden and the label starts at the no-rendering prompt.
			// ShowProductDetails reveals them only for a product that has cases.
			_effectTexture.gameObject.SetActive (false);
		}
		_effectLabel = GameUtility.FindChild (transform, "Effect_Label").GetComponent <UILabel> ();
		if (_effectLabel != null) {
			_effectLabel.text = Configuration.Prompts [PromptID.NoneRendering];
		}
		_productModelLabel = GameUtility.FindChild (transform, "ProductModel_Label").GetComponent <UILabel> ();
		_seriesLabel = GameUtility.FindChild (transform, "Series_Label").GetComponent <UILabel> ();
		_sizeLabel = GameUtility.FindChild (transform, "Size_Label").GetComponent <UILabel> ();
		_useLabel = GameUtility.FindChild (transform, "Use_Label").GetComponent <UILabel> ();
		_priceLabel = GameUtility.FindChild (transform, "Price_Label").GetComponent <UILabel> ();
		// The collect label and the favourite toggle both come from the Collect_Toggle widget.
		_collectLabel = _collectButton.GetComponentInChildren<UILabel> ();
		_favoriteToggle = _collectButton.GetComponent<UIToggle>();
	}

	void OnTextureButtonClick (WindowWidget eventObj)
	{
		WindowManager.Instance.CreatWindow (WindowID.WindowID_FullView);
	}

	/// <summary>
	/// Init Widgets's Text Entity And Picture
	/// </summary>
	private void
		ShowProductDetails ()
	{
		// The shared thumbnail is shown first because the 1024 image arrives later through a
		// callback.
		_productTexture.mainTexture = Global.Thumbnail;
		_product.GetImage_1024 ((Texture2D tex)=>{
			if (tex == null) {
				return;
			}
			// An 8×8 texture counts as a failed image: a toast is shown and Image is left
			// unchanged.
			if (tex.width == 8 && tex.height == 8) {
				PopupsManager.ShowToastShortTime ("图片格式错误！");
				return;
			}
			GameUtility.AdjustImageSize (848, tex, _productTexture);
			this.Image = tex;
		});
		_productModelLabel.text = _product.goods_name;
		_seriesLabel.text = _product.goods_class_name;
		_sizeLabel.text = _product.goods_size;
		_product.GetProductType ((string type)=>{
			_useLabel.text = type;
		});
		// The price text is the raw goods_price followed by the price-unit prompt.
		_priceLabel.text = _product.goods_price + Configuration.Prompts [PromptID.PriceUnit];
		_product.IsInFavorite ((bool favorite)=>{
			if (favorite) {
				_favoriteToggle.value = true;
				_collectLabel.text = Configuration.Prompts [PromptID.Collected];
			} else {
				_favoriteToggle.value = false;
				_collectLabel.text = Configuration.Prompts [PromptID.ToCollect];
			}
		});
		if (_product.case_list != null && _product.case_list.Count > 0) {
			_efftctTexUrls = _product.case_list;
			// The label shows the case count between two prompts, and only the first case's
			// thumbnail is loaded into the effect image.
			_effectLabel.text = Configuration.Prompts [PromptID.RenderingLeft] + _product.case_list.Count + Configuration.Prompts [PromptID.RenderingRight];
			_effectTexture.gameObject.SetActive (true);
			_product.GetCaseThumbnail (_efftctTexUrls [0], (Texture2D tex)=>{
				if (tex != null) {
					_effectTexture.mainTexture = tex;
					GameUtility.AdjustImageSize (336, tex, _effectTexture);
				}
			});
		}
	}

	/// <summary>
	/// Handle event when to click effect texture .
	/// </summary>
	/// <param name="go">Go.</param>
	void OnEffectClick(GameObject go){
		WindowManager.Instance.CreatWindow (WindowID.WindowID_Display);
	}

	/// <summary>
	/// Handle event when to click back button .
	/// </summary>
	/// <param name="eventObj">Event object.</param>
	void OnBackButtonClick (WindowWidget eventObj)
	{
		WindowManager.Instance.CloseWindow (WindowID.WindowID_Product);
	}

	/// <summary>
	/// Handle event when to click collect button .
	/// </summary>
	/// <param name="eventObj">Event object.</param>
	void OnCollectButtonClick (WindowWidget eventObj)
	{
		// The toggle's current value picks the request: true adds the product to favourites and
		// false removes it. A failed request sets the toggle back to the other value and shows a
		// failure toast.
		if (_favoriteToggle.value) {
			ModelInfo.OnAddGoodsFavorite (_product.goods_commonid, (KeyValuePair<bool, GoodsFavoriteAddResponseModel> favoriteKV)=>{
				if (favoriteKV.Key) {
					// After a successful change the favourites list is fetched again, with true as
					// the second argument, and the result goes to RefreshUI.
					ModelInfo.GetGoodsFavorite ((KeyValuePair<bool, GoodsFavoriteResponseModel> newGoodFavoriteListKV)=>{
						RefreshUI (newGoodFavoriteListKV, true);
					}, true);
				} else {
					_favoriteToggle.value = false;
					PopupsManager.ShowToastShortTime (Configuration.Prompts [PromptID.FailureOperation]);
				}
			});
		} else {
			ModelInfo.OnDelGoodsFavorite (_product.goods_commonid, (KeyValuePair<bool, GoodsFavoriteDeleteResponseModel> favoriteKV)=>{
				if (favoriteKV.Key) {
					ModelInfo.GetGoodsFavorite ((KeyValuePair<bool, GoodsFavoriteResponseModel> newGoodFavoriteListKV)=>{
						RefreshUI (newGoodFavoriteListKV, false);
					}, true);
				} else {
					_favoriteToggle.value = true;
					PopupsManager.ShowToastShortTime (Configuration.Prompts [PromptID.FailureOperation]);
				}
			});
		}
	}

	/// <summary>
	/// Refreshs the user interface.
	/// </summary>
	/// <param name="newGoodFavoriteListKV">New good favorite list K.</param>
	void RefreshUI (KeyValuePair<bool, GoodsFavoriteResponseModel> newGoodFavoriteListKV, bool add)
	{
		// A failed list fetch only shows a toast, and the label and toggle are left as they are.
		if (newGoodFavoriteListKV.Key) {
			if (add) {
				_collectLabel.text = Configuration.Prompts [PromptID.Collected];
			} else {
				_collectLabel.text = Configuration.Prompts [PromptID.ToCollect];
			}
			// The list is refreshed only when opened from a favourites list: the main window's in
			// favourites mode (isMain, WindowID_Invaild) or the favourite window (WindowID_Favorite).
			if (_fromWindowID == (isMain ? WindowID.WindowID_Invaild : WindowID.WindowID_Favorite)) {
				if (isMain) {
					WindowMain.Instance.RefreshFavorite ();
				} else {
					WindowFavorite.Instance.RefreshFavorite ();
				}
			}
		} else {
			PopupsManager.ShowToastShortTime (Configuration.Prompts [PromptID.FailureOperation]);
			return;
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
	
	void OnDestroy(){
		// Removes the subscription made in Start, so the static logout event keeps no reference to
		// a destroyed window.
		ModelManager.onLogoutEvent -= OnCloseWindow;
	}
}
