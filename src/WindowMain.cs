/*
 * Runs the main room-editing screen: a product list on the left, the current paving pattern and
 * its channel slots on the right, a toolbox for tile move, rotate and gap adjustment, and bottom
 * buttons for save, options, VR and home. InitWindowOnAwake looks up every widget by name and
 * wires its handler. Start then loads the first filtered product list and subscribes to logout and
 * undo-state events, which OnDestroy removes together with the paving-area handler. Every list
 * change (category, search, favorites) passes through InitProductList. Setting CurProduct either
 * fills a channel slot or passes the product to the paving categories window. Adjustment state
 * lives in _curAdjust and _isAdjust and is copied into the AppConfig tile flags.
 */
using System;
using System.Collections.Generic;
using com.sytelor;
using UIFrameWork;
using UnityEngine;

public class WindowMain : BaseWindow {
    /// <summary>
    /// Assigned in InitWindowOnAwake, so it points at the most recently awakened main window.
    /// </summary>
    public static WindowMain Instance;
    #region 变量

    /// <summary>
    /// Only the CurrentRoomScene property reads or writes this.
    /// </summary>
    private RoomSceneItemModel _currentRoomScene;
    /// <summary>
    /// The last selected product. SetChannelPage reads its goods_common_use without a null check,
    /// so it must be set before a multi-channel pattern is applied.
    /// </summary>
    private GoodsCommonItemModel _curProduct;
    /// <summary>
    /// The list currently bound to the wrap content. InitializeItem indexes it directly, so it must
    /// be replaced only through InitProductList.
    /// </summary>
    private List<GoodsCommonItemModel> _curGoodList;
    /// <summary>
    /// Parsed from the paving type in SetCurPave. Above 1, the channel panel is shown and this many
    /// of the four slots are active; otherwise only slot 0 is used.
    /// </summary>
    private int _curChannelNum;
    [HideInInspector]
    public int _curChannelIndex;
    /// <summary>
    /// Written by the paving area-setting handler just before the joint window is created.
    /// </summary>
    private Material _curMaterial;
    /// <summary>
    /// The adjustment mode that is switched on, or AdjustType.Empty when none is. Home, Undo and
    /// Exit check it before calling CancelAdjust.
    /// </summary>
    private AdjustType _curAdjust;
    private GoodsClassItemModel _curGoodsClass;

    /// <summary>
    /// True when the last CurProduct assignment kept the same goods_common_use as the previous
    /// product. In that case SetChannelPage fills only empty slots instead of overwriting all of
    /// them.
    /// </summary>
    private bool _isCommonUse = true;
    /// <summary>
    /// The search text in effect. It is stored only when a search result returns and cleared by
    /// EmptySearchInput. Category, search-back and collect-back reloads reuse it.
    /// </summary>
    private string _curSearchStr = string.Empty;

    [SerializeField]
    private Color32 _activeColor;
    [SerializeField]
    private Color32 _inactiveColor;
    /// <summary>
    /// Works with _curAdjust so AdjustScene can tell three cases apart: switching the same mode
    /// off, switching to another mode, and turning a first mode on.
    /// </summary>
    private bool _isAdjust;
    /// <summary>
    /// Set when the search panel slides in. OnBlackButtonClick checks it before closing the panel.
    /// </summary>
    private bool _isSearchShow;
    /// <summary>
    /// Records whether the channel tween was last played forward, so SetCurPave plays it only when
    /// the panel's state actually changes.
    /// </summary>
    private bool _isChannelShow;
    /// <summary>
    /// Guard raised by EmptySearchInput. It makes OnProductsSearch ignore the onChange calls caused
    /// by clearing and submitting the input.
    /// </summary>
    private bool _isSubmitSearch;
    private bool _isFirst = true;
    public bool IsJoint;
    /// <summary>
    /// Stays true until the product categories window is first created. After that the window is
    /// reused through SwitchTweeners, and OnHomeButtonClick closes it.
    /// </summary>
    private bool isFirstShowProductCategories = true;
    /// <summary>
    /// Stays true until InitCurPave first creates the paving categories window. After that only its
    /// Product is replaced, and Home closes it.
    /// </summary>
    private bool isFirstShowPaveCategories = true;
    /// <summary>
    /// Keeps the exact lambda added to onAreaSettingEvent so that OnDestroy can remove the same
    /// delegate.
    /// </summary>
    private Action<Renderer> _onAreaSetting;

    #endregion

    #region left
    /// <summary>
    /// Container of the product list panel. Its position and alpha tweens move together with the
    /// pave and bottom panels in SwitchChangeUI.
    /// </summary>
    private Transform _leftTrans;
    [SerializeField]
    private SingleWrapContent _productsContent;
    private TweenPosition _leftPosTween;
    private TweenAlpha _leftAlphaTween;


    /// <summary>
    /// The title, search-back and collect-back buttons take turns in the list header. The title
    /// button is hidden while either back button is shown.
    /// </summary>
    private WindowWidget _proTitleButton;
    private WindowWidget _collectBackButton;
    private WindowWidget _searchButton;
    private WindowWidget _searchBackButton;
    /// <summary>
    /// Its value tells whether favorites are being listed. OnSearchButtonClick checks it to leave
    /// favorites before searching.
    /// </summary>
    private UIToggle _colectToggle;
    private UILabel _proListTitle;

    #endregion

    #region Right

    /// <summary>
    /// Container of the current paving pattern panel, including the channel panel.
    /// </summary>
    private Transform _curPaveTrans;

    private TweenPosition _curPavePosTween;

    private TweenAlpha _curPaveAlphTween;

    private WindowWidget _paveTitleButton;
    /// <summary>
    /// Shows the paving type name, wrapped by GameUtility.LabelWarp.
    /// </summary>
    private UILabel _curPaveNameLabel;
    /// <summary>
    /// Icon that SetCurPave hides while the pave title is not clickable.
    /// </summary>
    private GameObject _curPaveIcon;

    /// <summary>
    /// Preview of the pattern texture, sized by GameUtility.AdjustImageSize with 130.
    /// </summary>
    private UITexture _curPaveTexture;

    /// <summary>
    /// Scales the channel panel in when the pattern has more than one channel and out when it has
    /// one.
    /// </summary>
    private TweenScale _channelTween;
    /// <summary>
    /// SetChannelPage sets both border and background heights from the channel count.
    /// </summary>
    private UISprite _channelBorder;
    private UISprite _channelBg;
    private UIGrid _channelGrid;
    /// <summary>
    /// Taken from the grid children in hierarchy order. SetCurPave and SetChannelPage index slots 0
    /// to 3, so the grid must hold at least four ChannelItem children.
    /// </summary>
    private ChannelItem[] _channels;

    /// <summary>
    /// Toolbox panel. Its tweens are driven by SwitchToolboxUI and by the transparent-button pair.
    /// </summary>
    private Transform _toolBoxContainer;

    private TweenPosition _toolboxPosTween;

    private TweenAlpha _toolboxAlphTween;

    /// <summary>
    /// Each of the three adjust toggles carries a UIPlayTween, which the Reset methods replay when
    /// another mode or a cancel switches that toggle off.
    /// </summary>
    private WindowWidget _moveToggle;
    private WindowWidget _rotateToggle;
    private WindowWidget _jointToggle;
    private WindowWidget _undoButton;
    /// <summary>
    /// Sprite on the undo button itself. OnSetUndoButtonStatue tints it together with _undoLabel.
    /// </summary>
    private UISprite _undoIcon;
    private UILabel _undoLabel;
    private WindowWidget _exitButton;

    #endregion

    #region Center

    //主菜单force窗口Button
    private WindowWidget _blackButton;

    //拼接窗口Button
    private WindowWidget _transparentButton;
    #endregion

    #region Top
    //搜索窗口的Container节点
    private Transform _searchTrans;

    //搜索窗口的tween
    private TweenPosition _searchPosTween;
    /// <summary>
    /// Played alongside _searchPosTween in both directions by TweenPlay.
    /// </summary>
    private TweenAlpha _searchAlphaTween;
    /// <summary>
    /// Its onChange runs OnProductsSearch on every edit, so each change of text sends a filter
    /// request.
    /// </summary>
    private UIInput _searchInput;
    /// <summary>
    /// Closes the search panel through TweenPlay(false).
    /// </summary>
    private WindowWidget _searchCloseButton;
    #endregion

    #region bottom
    /// <summary>
    /// Bottom bar. Its width depends on whether the room scene supports VR.
    /// </summary>
    private Transform _bottomTrans;
    private TweenPosition _bottomPosTween;
    private TweenAlpha _bottomAlphTween;
    private UISprite _bottomBorder;
    private UISprite _bottomBg;
    /// <summary>
    /// Used without a null check in InitBottomWidgets, so the VR_Button node must exist.
    /// </summary>
    private WindowWidget _vrButton;
    private WindowWidget _saveButton;
    /// <summary>
    /// Opens the options window after moving the main panels out.
    /// </summary>
    private WindowWidget _optionsToggle;
    private WindowWidget _toolboxButton;

    #endregion

    #region bottomRight
    /// <summary>
    /// Bottom-right panel holding the home button. SwitchRightBottomUI plays its tweens in the
    /// opposite direction to the other panels.
    /// </summary>
    private Transform _bottomRightTrans;
    private TweenPosition _bottomRightPosTween;
    private TweenAlpha _bottomRightAlphTween;
    private WindowWidget _homeButton;

    #endregion

    /// <summary>
    /// OnCloseWindow uses this ID to close the window itself.
    /// </summary>
    protected override void SetWindowID ()
    {
        ID = WindowID.WindowID_Main;
    }
    /// <summary>
    /// Widgets are found and wired here, before Start runs, so Start and every handler can rely on
    /// the fields being filled.
    /// </summary>
    protected override void InitWindowOnAwake()
    {
        base.InitWindowOnAwake();
        Instance = this;
        InitWidgets();
    }
    private string _productCategory;
    //题面为空时提醒用户铺面为空Prompt
    private string _nullProductPrompt;
    // Use this for initialization
    void Start ()
    {
        // Logging out closes this window; OnDestroy removes this handler and the undo one.
        ModelManager.onLogoutEvent += OnCloseWindow;
        // Greys or whitens the undo button whenever the undo stack changes state.
        UndoCommandManager.Instance.onUndoStateChanged += OnSetUndoButtonStatue;
        // The first list uses the initial empty search text and no goods class.
        ModelManager.GetFilterProducts(_curSearchStr, _curGoodsClass, delegate (List<GoodsCommonItemModel> allproducts)
        {
	        InitProductList(allproducts);
        });
        // Auto-rotation stays on until OnPreviewToggleChange receives true.
        AppConfig.IsAutoRotateCamera = true;

        // The tutorial opens here only when this version runs for the first time and the global
        // flag is still set. Clearing the flag keeps a later Start from opening it again.
        if (LoginInfo.IsFirstRunCurrentVersion() && Global.IsShowTutorial)
        {
            WindowManager.Instance.CreatWindow(WindowID.WindowID_Tutorial);
            // IsFirst is true on this path and false on the preview-toggle path in
            // OnPreviewToggleChange.
            WindowTutorial.Instance.IsFirst = true;
            Global.IsShowTutorial = false;
        }
    }

    /// <summary>
    /// Each time the window becomes enabled, this makes sure the room root is active; the check
    /// skips a redundant SetActive call.
    /// </summary>
    void OnEnable()
    {
        if (!AppConfig.RoomRoot.gameObject.activeSelf)
        {
            AppConfig.RoomRoot.gameObject.SetActive(true);
        }
    }

    #region property
    public RoomSceneItemModel CurrentRoomScene
    {
        get { return _currentRoomScene; }
        set { _currentRoomScene = value; }
    }

    public ProductItem CurProToggle { get; set; }

    /// <summary>
    /// A null value clears the selection and leaves the channels unchanged. The first product ever
    /// set, with no previous one, goes straight to InitCurPave. Otherwise the branch depends on
    /// whether the goods_common_use code matches the previous product's.
    /// </summary>
    public GoodsCommonItemModel CurProduct
    {
        get { return _curProduct; }
        set
        {
            // Returning here keeps the channel slots and _isCommonUse as they were.
            if (value == null)
            {
                _curProduct = value;
                return;
            }
            if (_curProduct != null)
            {
                // With the same code, the product never reaches InitCurPave, so the paving
                // categories window keeps its current product.
                if (_curProduct.goods_common_use.Equals(value.goods_common_use))
                {
                    _curProduct = value;
                    _isCommonUse = true;
                    // Codes "9" and "11" alternate between slots 0 and 1. For example, with index
                    // 0 the product goes into slot 0 and slot 1 becomes selected; the next
                    // same-code product then fills slot 1 and selects slot 0 again.
                    if (_curProduct.goods_common_use.Equals("9") || _curProduct.goods_common_use.Equals("11"))
                    {
                        if (_curChannelIndex == 0)
                        {
                            _channels[0].Product = _curProduct;
                            _curChannelIndex = 1;
                            _channels[1].Toggle.value = true;
                        }
                        else if (_curChannelIndex == 1)
                        {
                            _channels[1].Product = _curProduct;
                            _curChannelIndex = 0;
                            _channels[0].Toggle.value = true;
                        }
                        else
                        {
                            _channels[0].Product = _curProduct;
                            _curChannelIndex = 1;
                            _channels[1].Toggle.value = true;
                        }
                    }
                    else if (_curProduct.goods_common_use.Equals("10") || _curProduct.goods_common_use.Equals("12"))
                    {
                        // Codes "10" and "12" always use slot 2 and select it.
                        _channels[2].Product = _curProduct;
                        _curChannelIndex = 2;
                        _channels[2].Toggle.value = true;
                    }
                    else if (_curChannelNum > 1)
                    {
                        // Round robin over the active channels. For example, with 3 channels and
                        // index 2, the product fills slot 2, the index becomes 3, wraps to 0, and
                        // slot 0 is selected.
                        _channels[_curChannelIndex].Product = _curProduct;
                        _curChannelIndex++;
                        if (_curChannelIndex > _curChannelNum - 1)
                        {
                            _curChannelIndex = 0;
                        }
                        _channels[_curChannelIndex].Toggle.value = true;
                    }
                    else
                    {
                        // A single-channel pattern keeps the product in slot 0 and leaves the
                        // index alone.
                        _channels[0].Product = _curProduct;
                    }
                }
                else
                {
                    // Because the codes differ in this branch, the "9" case below is reached only
                    // when the previous code was "10", and the "10" case only when it was "9".
                    _isCommonUse = false;
                    // Coming from a "9" or "10" product, a new "9" or "10" is placed in the
                    // channels as above; any other code goes to InitCurPave.
                    if (_curProduct.goods_common_use.Equals("9") || _curProduct.goods_common_use.Equals("10"))
                    {
                        _curProduct = value;
                        if (value.goods_common_use.Equals("9"))
                        {
                            if (_curChannelIndex == 0)
                            {
                                _channels[0].Product = _curProduct;
                                _curChannelIndex = 1;
                                _channels[1].Toggle.value = true;
                            }
                            else if (_curChannelIndex == 1)
                            {
                                _channels[1].Product = _curProduct;
                                _curChannelIndex = 0;
                                _channels[0].Toggle.value = true;
                            }
                            else
                            {
                                _channels[0].Product = _curProduct;
                                _curChannelIndex = 1;
                                _channels[1].Toggle.value = true;
                            }
                        }
                        else if (value.goods_common_use.Equals("10"))
                        {
                            _channels[2].Product = _curProduct;
                            _curChannelIndex = 2;
                            _channels[2].Toggle.value = true;
                        }
                        else
                        {
                            // The new code belongs to neither pair, so the paving categories
                            // window receives the product.
                            InitCurPave(_curProduct);
                        }
                    }
                    else if (_curProduct.goods_common_use.Equals("11") || _curProduct.goods_common_use.Equals("12"))
                    {
                        // Same rule for the "11"/"12" pair: a new "11" or "12" (possible only
                        // after "12" or "11" respectively) fills channels, anything else goes to
                        // InitCurPave.
                        _curProduct = value;
                        if (value.goods_common_use.Equals("11"))
                        {
                            if (_curChannelIndex == 0)
                            {
                                _channels[0].Product = _curProduct;
                                _curChannelIndex = 1;
                                _channels[1].Toggle.value = true;
                            }
                            else if (_curChannelIndex == 1)
                            {
                                _channels[1].Product = _curProduct;
                                _curChannelIndex = 0;
                                _channels[0].Toggle.value = true;
                            }
                            else
                            {
                                _channels[0].Product = _curProduct;
                                _curChannelIndex = 1;
                                _channels[1].Toggle.value = true;
                            }
                        }
                        else if (value.goods_common_use.Equals("12"))
                        {
                            _channels[2].Product = _curProduct;
                            _curChannelIndex = 2;
                            _channels[2].Toggle.value = true;
                        }
                        else
                        {
                            _curProduct = value;
                            InitCurPave(_curProduct);
                        }
                    }
                    else
                    {
                        // The previous code was outside both pairs, so any different product goes
                        // to the paving categories window.
                        _curProduct = value;
                        InitCurPave(_curProduct);
                    }
                }
            }
            else
            {
                // No previous product: nothing is placed in the channels yet, and the product goes
                // to the paving categories window.
                _curProduct = value;
                InitCurPave(_curProduct);
            }
        }
    }

    /// <summary>
    /// Null until the first InitProductList call, and never null afterwards because InitProductList
    /// substitutes an empty list.
    /// </summary>
    public List<GoodsCommonItemModel> CurGoodList
    {
        get { return _curGoodList; }
    }

    /// <summary>
    /// Holds the shared material recorded by the area-setting handler just before the joint window
    /// opens.
    /// </summary>
    public Material CurMaterial
    {
        get { return _curMaterial; }
        set { _curMaterial = value; }
    }

    public bool IsFirst {
        get { return _isFirst; }
        set { _isFirst = value; }
    }
    public UIToggle ColectToggle {
        get {
            return _colectToggle;
        }
        set {
            _colectToggle = value;
        }
    }
    #endregion

    #region init widget

    /// <summary>
    /// Buttons from GetWidget are null-checked before wiring, but containers, tweens and several
    /// child components are used without checks, so those nodes must exist in the window prefab.
    /// </summary>
    void InitWidgets()
    {
        InitLeftWidgets();
        InitRightWidgets();
        InitCenterWidgets();
        InitTopWidgets();
        InitBottomWidgets();
        InitBottomRightWidgets();
    }
    //初始化左边的部分
    void InitLeftWidgets()
    {
        _leftTrans = GameUtility.FindChild(transform, "Left_Container").transform;
        _leftPosTween = _leftTrans.GetComponent<TweenPosition>();
        _leftAlphaTween = _leftTrans.GetComponent<TweenAlpha>();
        //搜索
        _searchButton = GetWidget("Search_Button");
        if (_searchButton != null)
        {
            _searchButton.OnMouseClick = OnSearchButtonClick;
        }
        _searchBackButton = GetWidget("SearchBack_Button");
        if (_searchBackButton != null) {
            _searchBackButton.OnMouseClick = OnSearchBackButtonClick;
            // Stays hidden until a search result arrives in OnProductsSearch.
            _searchBackButton.gameObject.SetActive (false);
        }
        //收藏
        _colectToggle = GameUtility.FindChild(_leftTrans, "Collect_Toggle").GetComponent<UIToggle>();
        if (_colectToggle != null)
        {
            // The toggle is wired through UIEventListener rather than WindowWidget.
            // OnCollectToggldClick reads the toggle's value after the click to choose favorites or
            // the normal list.
            UIEventListener.Get(_colectToggle.gameObject).onClick = OnCollectToggldClick;
        }
        _proTitleButton = GetWidget("ProTitle_Button");
        if (_proTitleButton != null)
        {
            _proTitleButton.OnMouseClick = OnProTitleButtonClick;
            // The first UILabel under the title button. Category, search-back and collect-back
            // handlers rewrite it.
            _proListTitle = _proTitleButton.GetComponentInChildren<UILabel>();
        }
        _collectBackButton = GetWidget("CollectBack_Button");
        if (_collectBackButton != null)
        {
            _collectBackButton.OnMouseClick = OnCollectBackButtonClick;
            // Shown only while favorites are listed.
            _collectBackButton.gameObject.SetActive(false);
        }
    }
    //初始化右边的部分
    void InitRightWidgets()
    {
        _curPaveTrans = GameUtility.FindChild(transform, "PaveMethod_Container").transform;
        _curPavePosTween = _curPaveTrans.GetComponent<TweenPosition>();
        _curPaveAlphTween = _curPaveTrans.GetComponent<TweenAlpha>();
        _paveTitleButton = GetWidget("PaveTitle_Button");
        if (_paveTitleButton != null)
        {
            _paveTitleButton.OnMouseClick = OnPaveTitleButtonClick;
            // Takes the first UISprite found under the title button as the clickable-state icon.
            _curPaveIcon = _paveTitleButton.GetComponentInChildren<UISprite>().gameObject;
            _curPaveNameLabel = _paveTitleButton.GetComponentInChildren<UILabel>();
        }
        _curPaveTexture = GameUtility.FindChild(_curPaveTrans, "CurPave_Texture").GetComponent<UITexture>();
        _channelTween = GameUtility.FindChild(_curPaveTrans, "Channel_Container").GetComponent<TweenScale>();
        _channelBorder = GameUtility.FindChild(_channelTween.transform, "ChannelBg_Sprite").GetComponent<UISprite>();
        _channelBg = GameUtility.FindChild(_channelBorder.transform, "Sprite").GetComponent<UISprite>();
        _channelGrid = GameUtility.FindChild(_channelTween.transform, "Channel_Grid").GetComponent<UIGrid>();
        // Slot order follows the grid's child order, and CurProduct and SetChannelPage rely on
        // slot 2 being the one reserved for codes "10" and "12".
        _channels = _channelGrid.GetComponentsInChildren<ChannelItem>();
        _toolBoxContainer = GameUtility.FindChild(transform, "Toolbox_Container").transform;
        _toolboxPosTween = _toolBoxContainer.GetComponent<TweenPosition>();
        _toolboxAlphTween = _toolBoxContainer.GetComponent<TweenAlpha>();
        _moveToggle = GetWidget("Move_Toggle");
        if (_moveToggle != null)
        {
            _moveToggle.OnMouseClick = OnMoveToggleClick;
        }
        _rotateToggle = GetWidget("Rotate_Toggle");
        if (_rotateToggle != null)
        {
            _rotateToggle.OnMouseClick = OnRotateToggleClick;
        }
        _jointToggle = GetWidget("Joint_Toggle");
        if (_jointToggle != null)
        {
            _jointToggle.OnMouseClick = OnJointToggleClick;
        }
        // A paving area request records that area's shared material before the joint window opens,
        // so the joint window can read it through CurMaterial. OnDestroy removes this handler.
        PavingManager.Instance.onAreaSettingEvent += _onAreaSetting = render =>
        {
            _curMaterial = render.sharedMaterial;
            WindowManager.Instance.CreatWindow(WindowID.WindowID_Joint);
        };
        _exitButton = GetWidget("Exit_Button");
        if (_exitButton != null)
        {
            _exitButton.OnMouseClick = OnExitButtonClick;
        }
    }
    //初始化中间部分
    void InitCenterWidgets()
    {
        _blackButton = GetWidget("Window_Button");
        if (_blackButton != null)
        {
            _blackButton.OnMouseClick = OnBlackButtonClick;
            // Hidden until TweenPlay opens the search panel.
            _blackButton.gameObject.SetActive(false);
        }
        _transparentButton = GetWidget("Transparent_Button");
        if (_transparentButton != null)
        {
            _transparentButton.OnMouseClick = OnTransparentButtonClick;
            // Hidden until TurnOnTransparentButton shows it.
            _transparentButton.gameObject.SetActive(false);
        }
    }
    //初始化上边部分
    void InitTopWidgets()
    {
        _searchTrans = GameUtility.FindChild(transform, "Search_Container").transform;
        _searchPosTween = _searchTrans.GetComponent<TweenPosition>();
        _searchAlphaTween = _searchTrans.GetComponent<TweenAlpha>();
        _searchInput = GameUtility.FindChild(_searchTrans, "Search_Input").GetComponent<UIInput>();
        if (_searchInput != null)
        {
            // Fires on every change of the input, including programmatic ones, which is why
            // _isSubmitSearch exists.
            EventDelegate.Add(_searchInput.onChange, OnProductsSearch);
        }
        _searchCloseButton = GameUtility.FindChild(_searchTrans, "Close_Button").GetComponent<WindowWidget>();
        if (_searchCloseButton != null)
        {
            _searchCloseButton.OnMouseClick = OnSearchCloseButtonClick;
        }
    }
    void InitBottomWidgets()
    {
        _bottomTrans = GameUtility.FindChild(transform, "Bottom_Container").transform;
        _bottomPosTween = _bottomTrans.GetComponent<TweenPosition>();
        _bottomAlphTween = _bottomTrans.GetComponent<TweenAlpha>();
        _bottomBorder = GameUtility.FindChild(_bottomTrans, "Border_Sprite").GetComponent<UISprite>();
        _bottomBg = GameUtility.FindChild(_bottomTrans, "Bg_Sprite").GetComponent<UISprite>();
        _vrButton = GetWidget("VR_Button");
        // The bar is 618 wide with the VR button and 500 without it. Both the border and the
        // background get the same width.
        if (AppConfig.CurrentRoomSceneInstance.IsSupportVR())
        {
            _vrButton.OnMouseClick = OnVRButtonClick;
            _bottomBorder.width = 618;
            _bottomBg.width = 618;
        }
        else
        {
            _vrButton.gameObject.SetActive(false);
            _bottomBorder.width = 500;
            _bottomBg.width = 500;
        }
        _saveButton = GetWidget("Save_Button");
        if (_saveButton != null)
        {
            _saveButton.OnMouseClick = OnSaveButtonClick;
        }
        _optionsToggle = GetWidget("Options_Button");
        if (_optionsToggle != null)
        {
            _optionsToggle.OnMouseClick = OnOptionsButtonClick;
        }
        _toolboxButton = GetWidget("ToolBox_Button");
        if (_toolboxButton != null)
        {
            _toolboxButton.OnMouseClick = OnToolboxButtonClick;
        }
        _undoButton = GetWidget("Undo_Button");
        if (_undoButton != null)
        {
            // The icon is the sprite on the button and the label is its first UILabel child, both
            // tinted by OnSetUndoButtonStatue.
            _undoIcon = _undoButton.GetComponent<UISprite>();
            _undoLabel = _undoButton.GetComponentInChildren<UILabel>();
            _undoButton.OnMouseClick = OnUndoButtonClick;
        }
    }
    void InitBottomRightWidgets()
    {
        _bottomRightTrans = GameUtility.FindChild(transform, "BottomRight_Container").transform;
        _bottomRightPosTween = _bottomRightTrans.GetComponent<TweenPosition>();
        _bottomRightAlphTween = _bottomRightTrans.GetComponent<TweenAlpha>();
        _homeButton = GetWidget("Home_Button");
        if (_homeButton != null)
        {
            _homeButton.OnMouseClick = OnHomeButtonClick;
        }
    }
    #endregion

    #region click action
    /// <summary>
    /// White when undo is possible, _inactiveColor otherwise. This needs the undo button to have
    /// been found in InitBottomWidgets.
    /// </summary>
    private void OnSetUndoButtonStatue(bool isActive)
    {
        if (isActive)
        {
            _undoIcon.color = Color.white;
            _undoLabel.color = Color.white;
        }
        else
        {
            _undoIcon.color = _inactiveColor;
            _undoLabel.color = _inactiveColor;
        }
    }
    /// <summary>
    /// True stops camera auto-rotation and plays the three main panels forward; false restores
    /// both. Unlike Start, this path neither checks nor clears Global.IsShowTutorial.
    /// </summary>
    public void OnPreviewToggleChange(bool isActive)
    {
        if (isActive)
        {
            AppConfig.IsAutoRotateCamera=false;
            if (LoginInfo.IsFirstRunCurrentVersion())
            {
                WindowManager.Instance.CreatWindow(WindowID.WindowID_Tutorial);
                WindowTutorial.Instance.IsFirst = false;
            }
            SwitchChangeUI(true);
        }
        else
        {
            AppConfig.IsAutoRotateCamera=true;
            SwitchChangeUI(false);
        }
    }

    /// <summary>
    /// Moves the left, pave and bottom panels as one group, forward for true and in reverse for
    /// false. The toolbox and bottom-right panels have their own switches.
    /// </summary>
    private void SwitchChangeUI(bool v)
    {
        if (v)
        {
            _leftPosTween.PlayForward();
            _leftAlphaTween.PlayForward();
            _curPavePosTween.PlayForward();
            _curPaveAlphTween.PlayForward();
            _bottomPosTween.PlayForward();
            _bottomAlphTween.PlayForward();
        }
        else
        {
            _leftPosTween.PlayReverse();
            _leftAlphaTween.PlayReverse();
            _curPavePosTween.PlayReverse();
            _curPaveAlphTween.PlayReverse();
            _bottomPosTween.PlayReverse();
            _bottomAlphTween.PlayReverse();
        }
    }

    /// <summary>
    /// Any active adjustment is cancelled first, so the AppConfig tile flags are off before the
    /// room closes. Category windows are closed only if they were ever created.
    /// </summary>
    private void OnHomeButtonClick(WindowWidget eventObj)
    {
        if (_curAdjust != AdjustType.Empty)
        {
            CancelAdjust();
        }
        if (!isFirstShowProductCategories) {
	        WindowManager.Instance.CloseWindow(WindowID.WindowID_ProductCategories);
        }
        if (!isFirstShowPaveCategories) {
            WindowManager.Instance.CloseWindow(WindowID.WindowID_PaveCategories);
        }
        AppConfig.CurrentRoomSceneInstance.Close(() => {
            
            // The next window depends on the home category: a room opened straight from Home goes
            // back to the home window, and every other category returns to the house type window.
            if (WindowHome.Instance.CurrentSceneCategory == SceneCategory.Universal) {
	            WindowManager.Instance.CreatWindow(WindowID.WindowID_Home);
	            WindowHome.Instance.Refresh();
            }
            else {
	            WindowManager.Instance.CreatWindow(WindowID.WindowID_HouseType);
            }
	        // The main window is closed only after the next window exists, and only once the room
	        // scene's Close callback runs.
	        WindowManager.Instance.CloseWindow(WindowID.WindowID_Main);
        });
    }

    /// <summary>
    /// The main window is hidden rather than closed, and the VR window receives this window as its
    /// LastWindow.
    /// </summary>
    private void OnVRButtonClick(WindowWidget eventObj)
    {
        WindowManager.Instance.HideWindow(WindowID.WindowID_Main,delegate
        {
            WindowManager.Instance.CreatWindow(WindowID.WindowID_VR);
            WindowVR.Instance.LastWindow = this;
        }); 
    }

    /// <summary>
    /// With panorama sharing, the main panels and bottom-right panel move away and the Save window
    /// opens; CancelSave reverses both moves. Without it, the scheme preview window opens and the
    /// panels stay put.
    /// </summary>
    private void OnSaveButtonClick(WindowWidget eventObj)
    {
        if (AppConfig.CurrentRoomSceneInstance.IsSupportPanoShare())
        {
            SwitchChangeUI(false);
            SwitchRightBottomUI(false);
            WindowManager.Instance.CreatWindow(WindowID.WindowID_Save);
        }
        else
        {
            WindowManager.Instance.CreatWindow(WindowID.WindowID_SchemePreview);
        }
    }

    public void CancelSave()
    {
        SwitchChangeUI(true);
        SwitchRightBottomUI(true);
    }

    /// <summary>
    /// CloseOptionsWindow reverses both panel moves and closes the options window.
    /// </summary>
    private void OnOptionsButtonClick(WindowWidget eventObj)
    {
        SwitchChangeUI(false);
        SwitchRightBottomUI(false);
        WindowManager.Instance.CreatWindow(WindowID.WindowID_Options);
    }

    /// <summary>
    /// Swaps the main panels and the home button for the toolbox. OnExitButtonClick performs the
    /// opposite three moves.
    /// </summary>
    private void OnToolboxButtonClick(WindowWidget eventObj)
    {
        SwitchChangeUI(false);
        SwitchToolboxUI(true);
        SwitchRightBottomUI(false);
    }

    private void SwitchToolboxUI(bool v)
    {
        if (v)
        {
            _toolboxPosTween.PlayForward();
            _toolboxAlphTween.PlayForward();
        }
        else
        {
            _toolboxPosTween.PlayReverse();
            _toolboxAlphTween.PlayReverse();
        }
    }
    /// <summary>
    /// The direction is inverted compared with the other switches. False (used by save, options and
    /// toolbox) plays forward, and true (used by cancel, close and exit) plays reverse, returning
    /// the panel to where it started.
    /// </summary>
    private void SwitchRightBottomUI(bool v)
    {
        if (v)
        {
            _bottomRightPosTween.PlayReverse();
            _bottomRightAlphTween.PlayReverse();
        }
        else
        {
            _bottomRightPosTween.PlayForward();
            _bottomRightAlphTween.PlayForward();
        }
    }

    public void CloseOptionsWindow()
    {
        SwitchChangeUI(true);
        SwitchRightBottomUI(true);
        WindowManager.Instance.CloseWindow(WindowID.WindowID_Options);
    }

    private void OnJointToggleClick(WindowWidget eventObj)
    {
        AdjustScene(AdjustType.Joint);
    }

    private void OnRotateToggleClick(WindowWidget eventObj)
    {
        AdjustScene(AdjustType.Rotate);
    }

    private void OnMoveToggleClick(WindowWidget eventObj)
    {
        AdjustScene(AdjustType.Move);
    }

    /// <summary>
    /// Adjustment is cancelled before undoing, so the undo does not run with a tile mode still
    /// switched on.
    /// </summary>
    private void OnUndoButtonClick(WindowWidget eventObj)
    {
        if (_curAdjust != AdjustType.Empty)
        {
            CancelAdjust();
        }
        UndoCommandManager.Instance.Undo();
    }

    /// <summary>
    /// Cancels any adjustment, then brings back the main panels and home button and moves the
    /// toolbox away.
    /// </summary>
    private void OnExitButtonClick(WindowWidget eventObj)
    {
        if (_curAdjust != AdjustType.Empty)
        {
            CancelAdjust();
        }
        SwitchChangeUI(true);
        SwitchToolboxUI(false);
        SwitchRightBottomUI(true);
    }

    //修改铺面位置面与缝之前的关系
    private void AdjustScene(AdjustType type)
    {
        if (_isAdjust)
        {
            if (_curAdjust == type)
            {
                SetAdjust(type, false);
                _isAdjust = false;
            }
            else
            {
                ResetAdjust(_curAdjust);
                SetAdjust(type, true);
            }
        }
        else
        {
            SetAdjust(type, true);
            _isAdjust = true;
        }
    }

    /// <summary>
    /// Maps the mode to its AppConfig tile flag and records it as current, or records Empty when
    /// switching off.
    /// </summary>
    private void SetAdjust(AdjustType type, bool isAdjust)
    {
        switch (type)
        {
            case AdjustType.Joint:
                AdjustJoint(isAdjust);
                break;
            case AdjustType.Rotate:
                AdjustRotate(isAdjust);
                break;
            case AdjustType.Move:
                AdjustMove(isAdjust);
                break;
        }
        if (isAdjust)
        {
            _curAdjust = type;
        }
        else
        {
            _curAdjust = AdjustType.Empty;
        }
    }

    /// <summary>
    /// Turns off the flag for the given mode and replays its toggle tween. Empty matches no case
    /// and does nothing.
    /// </summary>
    private void ResetAdjust(AdjustType type)
    {
        switch (type)
        {
            case AdjustType.Move:
                ResetMove();
                break;
            case AdjustType.Rotate:
                ResetRotate();
                break;
            case AdjustType.Joint:
                ResetJoint();
                break;
        }
    }

    /// <summary>
    /// Replays the toggle's UIPlayTween, then sets resetOnPlay so later plays restart from the
    /// beginning. After that it turns tile offset off.
    /// </summary>
    private void ResetMove()
    {
        _moveToggle.GetComponent<UIPlayTween>().Play(true);
        _moveToggle.GetComponent<UIPlayTween>().resetOnPlay = true;
        AppConfig.IsEnableTileOffset = false;
    }

    private void ResetRotate()
    {
        _rotateToggle.GetComponent<UIPlayTween>().Play(true);
        _rotateToggle.GetComponent<UIPlayTween>().resetOnPlay = true;
        AppConfig.IsEnableTileRotation = false;
    }

    private void ResetJoint()
    {
        _jointToggle.GetComponent<UIPlayTween>().Play(true);
        _jointToggle.GetComponent<UIPlayTween>().resetOnPlay = true;
        AppConfig.IsEnableTileGap = false;
    }

    private void AdjustMove(bool isAdjust)
    {
        AppConfig.IsEnableTileOffset = isAdjust;
    }

    private void AdjustRotate(bool isAdjust)
    {
        AppConfig.IsEnableTileRotation = isAdjust;
    }

    /// <summary>
    /// Public, unlike the move and rotate setters. It only sets the gap flag and does not update
    /// _curAdjust.
    /// </summary>
    public void AdjustJoint(bool isAdjust)
    {
        AppConfig.IsEnableTileGap = isAdjust;
    }

    private void OnTransparentButtonClick(WindowWidget eventObj)
    {
        CloseWindowJoint();
    }

    /// <summary>
    /// Ends the paving adjustment and closes the joint window. The toolbox and overlay are restored
    /// 0.1 seconds later. Invoke finds TurnOffTransparentButton by name, so renaming that method
    /// silently stops this step.
    /// </summary>
    public void CloseWindowJoint()
    {
        PavingManager.Instance.OnAdjustEnded();
        WindowManager.Instance.CloseWindow(WindowID.WindowID_Joint);

        Invoke("TurnOffTransparentButton", 0.1f);
    }

    /// <summary>
    /// Clears both state fields, so the next toggle click starts from the "nothing on" case in
    /// AdjustScene.
    /// </summary>
    public void CancelAdjust()
    {
        ResetAdjust(_curAdjust);
        _curAdjust = AdjustType.Empty;
        _isAdjust = false;
    }

    /// <summary>
    /// Reverses TurnOnTransparentButton: the toolbox plays forward and the overlay is hidden.
    /// </summary>
    private void TurnOffTransparentButton()
    {
        _toolboxPosTween.PlayForward();
        _toolboxAlphTween.PlayForward();
        _transparentButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Plays the toolbox away and shows the transparent overlay. A click on the overlay runs
    /// CloseWindowJoint.
    /// </summary>
    public void TurnOnTransparentButton()
    {
        _toolboxPosTween.PlayReverse();
        _toolboxAlphTween.PlayReverse();
        _transparentButton.gameObject.SetActive(true);
    }

    /// <summary>
    /// The first click creates the product categories window and marks it as opened from the main
    /// window. Later clicks only tween the existing window in.
    /// </summary>
    private void OnProTitleButtonClick(WindowWidget eventObj)
    {
	    if (isFirstShowProductCategories)
	    {
		    WindowManager.Instance.CreatWindow(WindowID.WindowID_ProductCategories);
		    WindowProductCategories.Instance.IsMain = true;
		    isFirstShowProductCategories = false;
	    }
	    else
	    {
		    WindowProductCategories.Instance.SwitchTweeners(true);
	    }
    }

    /// <summary>
    /// A null class shows the default category prompt as the title. The current search text is
    /// kept, so the new list combines class and search.
    /// </summary>
    public void CategoryButtonAction(GoodsClassItemModel goodClass)
    {
        string title;
        if (goodClass == null)
        {
            title = Configuration.Prompts[PromptID.ProductCategory];
        }
        else
        {
            title = goodClass.stc_name;
        }
        _proListTitle.text = title;
        GameUtility.LabelWarp(_proListTitle,title);
        _curGoodsClass = goodClass;
        ModelManager.GetFilterProducts(_curSearchStr, goodClass, delegate(List<GoodsCommonItemModel> products)
        {
	        InitProductList(products);
        });
    }

    /// <summary>
    /// Leaves favorites first, because search filters the normal class-based list.
    /// </summary>
    private void OnSearchButtonClick(WindowWidget eventObj)
    {
        if (_colectToggle.value)
        {
            OnCollectBackButtonClick(_collectBackButton);
        }
        TweenPlay(true, _searchPosTween, _searchAlphaTween);
        _isSearchShow = true;
    }

    /// <summary>
    /// Skips changes caused by EmptySearchInput and an input holding only a newline. _curSearchStr
    /// is copied from the input when the result returns, so it holds the input's text at that
    /// moment.
    /// </summary>
    private void OnProductsSearch()
    {
        if (_isSubmitSearch)
        {
            return;
        }
        if(_searchInput.value.Equals("\n"))
        {
            return;
        }

        ModelManager.GetFilterProducts(_searchInput.value, _curGoodsClass, delegate (List<GoodsCommonItemModel> result)
        {
            _curSearchStr = _searchInput.value;
            // An empty or null result shows a toast and an empty list. Both branches swap the
            // title button for the search-back button.
            if (result == null || result.Count < 1) {
                PopupsManager.ShowToastShortTime (Configuration.Prompts[PromptID.SearchProductNone]);
                InitProductList (result);
                _proTitleButton.gameObject.SetActive (false);
                _searchBackButton.gameObject.SetActive (true);
            } else {
                _proTitleButton.gameObject.SetActive (false);
                _searchBackButton.gameObject.SetActive (true);
                InitProductList (result);
            }
        });
    }

    /// <summary>
    /// The overlay only closes the search panel, and only after the panel has been opened once.
    /// </summary>
    private void OnBlackButtonClick(WindowWidget eventObj)
    {
        if (_isSearchShow)
        {
            OnSearchCloseButtonClick(_searchCloseButton);
        }
    }

    /// <summary>
    /// Reversing through TweenPlay also hides the overlay once the position tween finishes.
    /// </summary>
    private void OnSearchCloseButtonClick(WindowWidget eventObj)
    {
        TweenPlay(false, _searchPosTween, _searchAlphaTween);
    }

    /// <summary>
    /// Clears the search, restores the title button and reloads the class list. An empty or null
    /// result keeps the search list on screen while the title is still reset.
    /// </summary>
    private void OnSearchBackButtonClick (WindowWidget eventObj)
    {
        EmptySearchInput ();
        _proTitleButton.gameObject.SetActive (true);
        _searchBackButton.gameObject.SetActive (false);
        ModelManager.GetFilterProducts(_curSearchStr, _curGoodsClass, delegate (List<GoodsCommonItemModel> products)
        {
            string title;
            if (_curGoodsClass == null)
            {
                title = Configuration.Prompts[PromptID.ProductCategory];
            }
            else
            {
                title = _curGoodsClass.stc_name;
            }
            _proListTitle.text = title;
            GameUtility.LabelWarp(_proListTitle,title);
            if (products != null && products.Count > 0)
            {
                InitProductList(products);
            }
        });
    }

    /// <summary>
    /// The guard stays raised while the input is set to null and submitted, so the onChange calls
    /// these trigger return at once in OnProductsSearch; it is lowered afterwards.
    /// </summary>
    private void EmptySearchInput()
    {
        if (!_isSubmitSearch)
        {
            _isSubmitSearch = true;
        }
        _searchInput.value = null;
        _curSearchStr = string.Empty;
        _searchInput.Submit();
        _isSubmitSearch = false;
    }

    /// <summary>
    /// Opening removes any pending turn-off, so the overlay is not hidden by an earlier close that
    /// is still finishing, and then shows the overlay at once. Closing hooks the overlay turn-off
    /// to the end of tweenerA.
    /// </summary>
    private void TweenPlay(bool isForward, UITweener tweenerA, UITweener tweenerB = null)
    {
        if (isForward)
        {
            EventDelegate.Remove(tweenerA.onFinished, TurnOffWindowButton);
            TurnOnWindowButton();
            tweenerA.PlayForward();
            if (tweenerB != null)
            {
                tweenerB.PlayForward();
            }
        }
        else
        {
            EventDelegate.Remove(tweenerA.onFinished, TurnOnWindowButton);
            EventDelegate.Add(tweenerA.onFinished, TurnOffWindowButton);
            tweenerA.PlayReverse();
            if (tweenerB != null)
            {
                tweenerB.PlayReverse();
            }
        }
    }

    private void TurnOnWindowButton()
    {
        _blackButton.gameObject.SetActive(true);
    }

    public void TurnOffWindowButton()
    {
        _blackButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// On shows favorites, hides search-back and the title, and ignores a null result. Off returns
    /// to the class list with the current search text and title.
    /// </summary>
    private void OnCollectToggldClick(GameObject go)
    {
        if (_colectToggle.value)
        {
            if (_searchBackButton.gameObject.activeSelf)
            {
                _searchBackButton.gameObject.SetActive(false);
            }
            _proTitleButton.gameObject.SetActive(false); 
            _collectBackButton.gameObject.SetActive(true);
            ModelManager.GetFavoriteProducts(delegate (List<GoodsCommonItemModel> result)
            {
                if (result != null)
                {
                    InitProductList(result);
                }
            });
        }
        else
        {
            _proTitleButton.gameObject.SetActive(true);
            _collectBackButton.gameObject.SetActive(false);
            ModelManager.GetFilterProducts(_curSearchStr, _curGoodsClass, delegate (List<GoodsCommonItemModel> products)
            {
                string title;
                if (_curGoodsClass == null)
                {
                    title = Configuration.Prompts[PromptID.ProductCategory];
                }
                else
                {
                    title = _curGoodsClass.stc_name;
                }
                _proListTitle.text = title;
                GameUtility.LabelWarp(_proListTitle,title);
                // An empty or null result leaves the favorites list on screen while the header
                // returns to the title.
                if (products != null&&products.Count>0)
                {
                    InitProductList(products);
                }
            });
        }
    }
    /// <summary>
    /// Reloads favorites into the list, keeping the old list if the result is null.
    /// </summary>
    public void RefreshFavorite(){
        ModelManager.GetFavoriteProducts(delegate (List<GoodsCommonItemModel> result)
        {
            if (result != null)
            {
                InitProductList(result);
            }
        });
    }

    /// <summary>
    /// The toggle is cleared right after the request is sent, before the result arrives.
    /// </summary>
    private void OnCollectBackButtonClick(WindowWidget eventObj)
    {
        _proTitleButton.gameObject.SetActive(true);
        _collectBackButton.gameObject.SetActive(false);
        ModelManager.GetFilterProducts(_curSearchStr, _curGoodsClass, delegate (List<GoodsCommonItemModel> products)
        {
        	string title;
        	if (_curGoodsClass == null)
        	{
        		title = Configuration.Prompts[PromptID.ProductCategory];
        	}
        	else
        	{
        		title = _curGoodsClass.stc_name;
        	}
        	_proListTitle.text = title;
            GameUtility.LabelWarp(_proListTitle,title);
            if (products != null && products.Count > 0){
                InitProductList(products);
            }
        });
        _colectToggle.value = false;
    }

    /// <summary>
    /// Assumes the paving categories window already exists, which happens only after InitCurPave
    /// has run once.
    /// </summary>
    private void OnPaveTitleButtonClick(WindowWidget eventObj)
    {
        WindowPaveCategories.Instance.SwitchTweeners(true);
    }

    /// <summary>
    /// A null goodList, which a failed load or search delivers, is shown as an empty list. With N
    /// items the wrap content runs from index -(N-1) to 0, so an empty list gives minIndex 1 and
    /// maxIndex 0.
    /// </summary>
    public void InitProductList(List<GoodsCommonItemModel> goodList,Action callback=null)
    {
        _curGoodList = goodList ?? new List<GoodsCommonItemModel>();
        _productsContent.minIndex = -_curGoodList.Count + 1;
        _productsContent.maxIndex = 0;
        _productsContent.InitializeProduct(_curGoodList,callback);
        // The item callback is set after InitializeProduct, and it reads the list assigned above.
        _productsContent.onInitializeItem = InitializeItem;
    }

    /// <summary>
    /// Binds the product at realIndex in _curGoodList to the item's ProductItem.
    /// </summary>
    private void InitializeItem(Transform go, int realIndex)
    {
        go.GetComponent<ProductItem>().SetProtuct(_curGoodList[realIndex],realIndex);
    }

    /// <summary>
    /// The first call creates the paving categories window; every call hands it the product.
    /// </summary>
    private void InitCurPave(GoodsCommonItemModel product)
    {
        if (isFirstShowPaveCategories) {
            WindowManager.Instance.CreatWindow(WindowID.WindowID_PaveCategories);
            WindowPaveCategories.Instance.Product = product;
            isFirstShowPaveCategories = false;
        }
        else {
            WindowPaveCategories.Instance.Product = product;
        }
    }

    /// <summary>
    /// When canClick is false, the pave title loses its click handler and icon. The channel count
    /// comes from int.Parse, which throws on text that is not a number. Above 1, the channel page
    /// is rebuilt and the panel is scaled in; otherwise the panel is scaled out, slot 0 gets the
    /// current product and slots 1 to 3 are cleared.
    /// </summary>
    public void SetCurPave(Texture2D tex, PavingTypeItemModel currentPavingType,bool canClick)
    {
        if (!canClick)
        {
            _paveTitleButton.OnMouseClick = null;
            _curPaveIcon.SetActive(false);
        }
        else
        {
            _paveTitleButton.OnMouseClick = OnPaveTitleButtonClick;
            _curPaveIcon.SetActive(true);
        }
        GameUtility.AdjustImageSize(130, tex, _curPaveTexture);
        _curPaveNameLabel.text = currentPavingType.name;
        GameUtility.LabelWarp(_curPaveNameLabel, currentPavingType.name);
        PavingManager.PavingTypeItem = currentPavingType;
        _curChannelNum = int.Parse(currentPavingType.display_channel_number);
        if (_curChannelNum > 1)
        {
            // A channel index beyond the new count is reset to 0 by SetChannelPage. For example,
            // index 3 with 2 channels gives changeIndex true.
            if (_curChannelIndex > _curChannelNum - 1)
            {
                SetChannelPage(true);
            }
            else
            {
                SetChannelPage(false);
            }
            if (!_isChannelShow)
            {
                _channelTween.PlayForward();
                _isChannelShow = true;
            }
        }
        else
        {
            if (_isChannelShow)
            {
                _channelTween.PlayReverse();
                _isChannelShow = false;
            }
            // Assumes at least four channel slots. The index is forced to 0 because only slot 0
            // exists for a single-channel pattern.
            for (int i = 0; i < 4; i++)
            {
                if (i == 0)
                {
                    _channels[0].Product = _curProduct;
                    _curChannelIndex = 0;
                    continue;
                }
                _channels[i].Product = null;
            }
        }
    }

    /// <summary>
    /// Resizes the channel panel and fills the four slots. For example, cellHeight 60 and 3
    /// channels give height 60 * 3 + 25 = 205 for both border and background.
    /// </summary>
    void SetChannelPage(bool changeIndex)
    {
        float height = _channelGrid.cellHeight*_curChannelNum+25;
        _channelBorder.height = (int)height;
        _channelBg.height = (int)height;
        for (int i = 0; i < 4; i++)
        {
            if (_curChannelIndex == 0)
            {
                if (i == 0)
                {
                    _channels[0].Toggle.value = true;
                }
            }
            else
            {
                // With changeIndex, the index is set to 0 in the first pass, so the remaining
                // passes take the index-0 branch.
                if (changeIndex)
                {
                    if (i == 0)
                    {
                        _channels[0].Toggle.value = true;
                    }
                    _curChannelIndex = 0;
                }
            }

            if (i < _curChannelNum)
            {
                if (!_channels[i].gameObject.activeSelf)
                {
                    _channels[i].gameObject.SetActive(true);
                }

                // For codes "9"/"11", every active slot except slot 2 gets the product and slot 0
                // is selected. For "10"/"12", only slot 2 gets it and is selected.
                if (_curProduct.goods_common_use.Equals("9") || _curProduct.goods_common_use.Equals("11"))
                {
                    if (i == 2)
                    {
                        _channels[i].Product = null;
                    }
                    else
                    {
                        _channels[i].Product = _curProduct;
                    }
                    if (i == 0)
                    {
                        if (!_channels[i].Toggle.value)
                        {
                            _channels[i].Toggle.value = true;
                            _curChannelIndex = i;
                        }
                    }
                }
                else if (_curProduct.goods_common_use.Equals("10") || _curProduct.goods_common_use.Equals("12"))
                {
                    if (i == 2)
                    {
                        _channels[i].Product = _curProduct;
                        if (!_channels[i].Toggle.value)
                        {
                            _channels[i].Toggle.value = true;
                            _curChannelIndex = i;
                        }
                    }
                    else
                    {
                        _channels[i].Product = null;
                    }
                }
                else
                {
                    // After a same-code selection, only empty slots are filled, so products
                    // already placed by CurProduct remain. After a code change, every active slot
                    // is overwritten.
                    if (_isCommonUse)
                    {
                        if (_channels[i].Product != null)
                        {
                            continue;
                        }
                        _channels[i].Product = _curProduct;
                    }
                    else
                    {
                        _channels[i].Product = _curProduct;
                    }
                }
            }
            else
            {
                // Slots beyond the channel count are hidden and emptied, and their toggles are
                // cleared so no hidden slot stays selected.
                if (_channels[i].gameObject.activeSelf)
                {
                    _channels[i].gameObject.SetActive(false);
                    _channels[i].Product = null;
                }
                if (_channels[i].Toggle.value)
                {
                    _channels[i].Toggle.value = false;
                }
            }
        }
    }
    #endregion
    /// <summary>
    /// Called on logout, closing this window by its own ID.
    /// </summary>
    void OnCloseWindow()
    {
        WindowManager.Instance.CloseWindow (ID);
    }
    /// <summary>
    /// Removes all three subscriptions made in Start and InitRightWidgets so the singletons no
    /// longer call into a destroyed window.
    /// </summary>
    void OnDestroy(){
        ModelManager.onLogoutEvent -= OnCloseWindow;
        UndoCommandManager.Instance.onUndoStateChanged -= OnSetUndoButtonStatue;
        PavingManager.Instance.onAreaSettingEvent -= _onAreaSetting;
    }
}
