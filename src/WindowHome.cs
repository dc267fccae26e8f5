/*
 * Runs the home screen. It wires the main and "more" panel buttons, lays out the "more" panel from
 * the account token, shows the store title and loads the scene list. The public Current* fields
 * hold the filter state that other windows reach through the static Instance. InitializeScenes
 * turns that state into a ModelManager query and passes the result to InsRoomSceneList or
 * InsHouseSceneList, which feed the wrap content; the wrap content then calls InitializeItem for
 * each cell. Search, sync and refresh all run that query again. The "more" panel is a tween paired
 * with a full-screen transparent button, and _isMoreShow records whether it is open.
 */
using System;
using UnityEngine;
using com.sytelor;
using UIFrameWork;
using ZXing;
using System.Collections.Generic;
using ZXing.Common;
using ZXing.QrCode;

/// <summary>
/// 主页面窗口脚本
/// </summary>
public class WindowHome : BaseWindow
{

    #region 子控件

    /// <summary>
    /// 单例
    /// </summary>
    public static WindowHome Instance;

    /// <summary>
    /// 防止误操作的半透明黑色背景
    /// </summary>
    public GameObject _blackBg { get; private set; }
    /// <summary>
    /// 默认标题
    /// </summary>
    [SerializeField]
    UILabel _titleLabel;
    /// <summary>
    /// 图片标题
    /// </summary>
    [SerializeField]
    UITexture _titleTexture;
    /// <summary>
    /// 混合标题
    /// </summary>
    [SerializeField]
    GameObject _mixTitle;
    /// <summary>
    /// 混合标题中的图片
    /// </summary>
    UITexture _mixTexture;
    /// <summary>
    /// 混合标题中的文字
    /// </summary>
    UILabel _mixLabel;
    /// <summary>
    /// 展开更多页面的按钮
    /// </summary>
    WindowWidget _showMoreButton;
    /// <summary>
    /// 同步按钮
    /// </summary>
    WindowWidget _syncButton;
    /// <summary>
    /// 筛选按钮
    /// </summary>
    WindowWidget _filtrateButton;
    /// <summary>
    /// 透明窗口按钮
    /// </summary>
    WindowWidget _windowButton;
    /// <summary>
    /// 搜索输入框
    /// </summary>
    [SerializeField]
    UIInput _searchInput;
    /// <summary>
    /// 场景容器
    /// </summary>
    [SerializeField]
    MultipleWrapContent _scenesContent;
    /// <summary>
    /// 场景缩略图脚本列表
    /// </summary>
    SceneItem[] _sceneItems;
    /// <summary>
    /// 搜索框动画组件
    /// </summary>
    [SerializeField]
    TweenPosition _searchTween;
    /// <summary>
    /// 取消搜索按钮
    /// </summary>
    [SerializeField]
    WindowWidget _searchCancelButton;

    // “更多”页面控件
    /// <summary>
    /// “更多”页面容器
    /// </summary>
    [SerializeField]
    Transform _moreContainer;
    /// <summary>
    /// “更多”按钮容器动画组件
    /// </summary>
    [SerializeField]
    TweenPosition _moreTween;
    /// <summary>
    /// 隐藏“更多”页面的按钮
    /// </summary>
    WindowWidget _moreBackButton;
    /// <summary>
    /// 跳转商家列表窗口的按钮
    /// </summary>
    WindowWidget _merchantButton;
    /// <summary>
    /// 跳转客户列表窗口的按钮
    /// </summary>
    WindowWidget _clientsButton;
    /// <summary>
    /// 跳转“更多”页面的按钮
    /// </summary>
    WindowWidget _moreButton;
    /// <summary>
    /// 跳转产品中心的按钮
    /// </summary>
    WindowWidget _productCenterButton;
    /// <summary>
    /// 跳转全景图页面的按钮
    /// </summary>
    WindowWidget _panoramasButton;

    bool _initMore = false;
    #endregion

    #region 成员函数

    /// <summary>
    /// 当前场景的类别
    /// </summary>
    public SceneCategory CurrentSceneCategory = SceneCategory.Universal;
    /// <summary>
    /// 当城市列表中选择的当前城市
    /// </summary>
    public CityItemModel CurrentCity = null;
    /// <summary>
    /// 当前选择的楼盘
    /// </summary>
    public RealEstateItemModel CurrentRealEstate = null;
    /// <summary>
    /// 当前房间场景的id
    /// </summary>
    public int CurrentRoomTypeId = 1;
    /// <summary>
    /// 当前户型图场景的id
    /// </summary>
    public int CurrentHouseTypeId = 1;
    /// <summary>
    /// 当前房间场景最终跳转的楼盘下的户型场景
    /// </summary>
    public string CurrentRealestateId = "11";
    /// <summary>
    /// 当前场景风格的id
    /// </summary>
    public int CurrentStyleId = 1;
    /// <summary>
    /// 当前缓存类型
    /// </summary>
    public CacheType CurrentCacheType = CacheType.All;
    /// <summary>
    /// 当前排序类别
    /// </summary>
    public SortType CurrentSortType = SortType.None;


    /// <summary>
    /// 当前页面场景数据集合
    /// </summary>
    List<RoomSceneItemModel> _curRooms;
    /// <summary>
    /// The list last passed to InsRoomSceneList; it stays null until the first room query returns,
    /// and InitializeItem indexes into it.
    /// </summary>
    public List<RoomSceneItemModel> CurRooms
    {
        get
        {
            return _curRooms;
        }
    }
    /// <summary>
    /// 当前页面户型图数据集合
    /// </summary>
    List<HouseSceneItemModel> _curHouses;
    /// <summary>
    /// The list last passed to InsHouseSceneList; InitializeItem indexes into it for every category
    /// other than Universal.
    /// </summary>
    public List<HouseSceneItemModel> CurHouses
    {
        get
        {
            return _curHouses;
        }
    }

    /// <summary>
    /// 当前户型图
    /// </summary>
    HouseSceneItemModel _curHouse;
    /// <summary>
    /// WindowHouseType reads this on start to pick the plan it shows; this class only stores the
    /// value.
    /// </summary>
    public HouseSceneItemModel CurHouse
    {
        get
        {
            return _curHouse;
        }
        set
        {
            _curHouse = value;
        }
    }

    /// <summary>
    /// 当前选择的场景缩略图
    /// </summary>
    SceneItem _curSceneItem;
    /// <summary>
    /// Refresh dereferences this, so it must be set before Refresh is called.
    /// </summary>
    public SceneItem CurSceneItem
    {
        get
        {
            return _curSceneItem;
        }
        set
        {
            _curSceneItem = value;
        }
    }

    /// <summary>
    /// 当前场景
    /// </summary>
    RoomSceneItemModel _currentRoomScene;
    public RoomSceneItemModel CurrentRoomScene
    {
        get
        {
            return _currentRoomScene;
        }
        set
        {
            _currentRoomScene = value;
        }
    }
    /// <summary>
    /// 当前户型图
    /// </summary>
    HouseSceneItemModel _currentHouseScene;
    public HouseSceneItemModel CurrentHouseScene
    {
        get
        {
            return _currentHouseScene;
        }
        set
        {
            _currentHouseScene = value;
        }
    }

    /// <summary>
    /// 当前是否展开“更多”页面
    /// </summary>
    bool _isMoreShow = false;
    /// <summary>
    /// 搜索栏显示的文本
    /// </summary>
    [HideInInspector]
    public string CurrentSearchStr = string.Empty;
    #endregion

    #region Event Functions

    /// <summary>
    /// 设置窗口ID
    /// </summary>
    protected override void SetWindowID()
    {
        ID = WindowID.WindowID_Home;
    }

    /// <summary>
    /// Instance is assigned in Awake so that windows created later, such as the house-type window,
    /// can reach the home window before its Start runs.
    /// </summary>
    protected override void InitWindowOnAwake()
    {
        base.InitWindowOnAwake();

        Instance = this;
    }

    /// <summary>
    /// Order matters: InitMainPageWidgwts finds the mix-title children that ShowTitle's
    /// image-and-text branch uses, and both init calls assign the widget fields that later handlers
    /// dereference.
    /// </summary>
    void Start()
    {
        // Paired with the removal in OnDestroy, so a logout closes this window only while it
        // exists.
        ModelManager.onLogoutEvent += OnCloseWindow;
        InitMainPageWidgwts();
        InitMorePageWidgets();
        // With no store loaded, the title falls back to a fixed prompt string and the title type
        // is not consulted.
        if (Global.Store != null)
        {
            ShowTitle(Global.Store.GetTitleType());
        }
        else
        {
            _titleLabel.text = Configuration.Prompts[PromptID.ExperienceStore];
        }

        InitializeScenes();

        // RefreshWindowHome and OnFiltrateButtonClick both go through
        // WindowSceneCategories.Instance, so the categories window is created here at start.
        WindowManager.Instance.CreatWindow(WindowID.WindowID_SceneCategories);
    }
    #endregion

    #region 标题显示函数

    /// <summary>
    /// Shows exactly one of the three title forms (text label, image, or image plus text) according
    /// to the store's title type; the image forms load their texture through a callback.
    /// </summary>
    void ShowTitle(TitleType titleType)
    {
        if (titleType.Equals(TitleType.Text))
        {
            _titleLabel.gameObject.SetActive(true);
            _mixTitle.gameObject.SetActive(false);
            _titleLabel.text = Global.Store.title_text;
            _titleTexture.gameObject.SetActive(false);
        }
        else if (titleType.Equals(TitleType.Image))
        {
            _titleLabel.gameObject.SetActive(false);
            _mixTitle.gameObject.SetActive(false);
            _titleTexture.gameObject.SetActive(true);
            Global.Store.GetTitleImage((tex) =>
            {
                _titleTexture.mainTexture = tex;
                // Images up to 90 tall keep their own size; taller ones are scaled to height 90
                // with the width in proportion, using integer division: a 300x150 image becomes
                // 180x90.
                if (tex.height <= 90)
                {
                    _titleTexture.width = tex.width;
                    _titleTexture.height = tex.height;
                }
                else
                {
                    _titleTexture.height = 90;
                    _titleTexture.width = tex.width * 90 / tex.height;
                }
            });
        }
        else if (titleType.Equals(TitleType.ImageText))
        {
            _titleLabel.gameObject.SetActive(false);
            _titleTexture.gameObject.SetActive(false);
            _mixTitle.gameObject.SetActive(true);
            Global.Store.GetTitleImage((tex) =>
            {
                _mixTexture.mainTexture = tex;
                if (tex.height <= 90)
                {
                    _mixTexture.width = tex.width;
                    _mixTexture.height = tex.height;
                }
                else
                {
                    _mixTexture.height = 90;
                    _mixTexture.width = tex.width * 90 / tex.height;
                }
            });
            // The leading space separates the label text from the image beside it.
            _mixLabel.text = " " + Global.Store.title_text;
            // leftWidth is the label width minus the texture width, and the group is shifted by
            // half of it to centre the pair: with a texture 180 wide and a label 100 wide,
            // leftWidth is -80 and x becomes 40. When the widths are equal, the position is left
            // unchanged.
            int leftWidth = -_mixTexture.width + _mixLabel.width;
            if (leftWidth < 0)
            {
                _mixTitle.transform.localPosition = new Vector3(-leftWidth / 2, 0, 0);
            }
            else if (leftWidth > 0)
            {
                _mixTitle.transform.localPosition = new Vector3(-leftWidth / 2, 0, 0);
            }
        }
        else
        {
            // Any other title type falls back to the plain text label.
            _titleLabel.gameObject.SetActive(true);
            _titleLabel.text = Global.Store.title_text;
            _titleTexture.gameObject.SetActive(false);
        }
    }
    #endregion

    #region 主界面控制

    /// <summary>
    /// 初始化主界面窗口控件函数
    /// </summary>
    void InitMainPageWidgwts()
    {
        // The mix-title children are looked up only when the mix title is assigned in the
        // inspector.
        if (_mixTitle != null)
        {
            _mixTexture = GameUtility.FindChild(_mixTitle.transform, "Mix_Texture").GetComponent<UITexture>();
            _mixLabel = GameUtility.FindChild(_mixTitle.transform, "Mix_Label").GetComponent<UILabel>();
        }

        // Each widget is looked up by name; when a lookup returns null, no callback is attached.
        _showMoreButton = GetWidget("ShowMore_Button");
        if (_showMoreButton != null)
        {
            _showMoreButton.OnMouseClick = OnShowMoreButtonClick;
        }

        _syncButton = GetWidget("Sync_Button");
        if (_syncButton != null)
        {
            _syncButton.OnMouseClick = OnSyncButtonClick;
        }

        _windowButton = GetWidget("Window_Button");
        if (_windowButton != null)
        {
            _windowButton.OnMouseClick = OnWindowButtonClick;
            // The transparent button starts hidden. It is shown while the "more" panel is open or
            // a sync is running, so taps elsewhere land on it.
            _windowButton.gameObject.SetActive(false);
        }

        // Exposed through the _blackBg property; it starts hidden.
        _blackBg = GameUtility.FindChild(transform, "BlackBg");
        if (_blackBg != null)
        {
            _blackBg.SetActive(false);
        }
        // Cached once here; ShowScenesTexture iterates this array.
        _sceneItems = _scenesContent.GetComponentsInChildren<SceneItem>();

        _filtrateButton = GetWidget("Filtrate_Button");
        if (_filtrateButton != null)
        {
            _filtrateButton.OnMouseClick = OnFiltrateButtonClick;
        }

        if (_searchInput != null)
        {
            // Selection events drive the search bar animation. Every text change calls OnSearch,
            // which runs the scene query again with the new text.
            UIEventListener.Get(_searchInput.gameObject).onSelect = SearchInputSelectStatus;
            EventDelegate.Add(_searchInput.onChange, OnSearch);
        }

        _searchCancelButton = GetWidget("Cancel_Button");
        if (_searchCancelButton != null)
        {
            _searchCancelButton.OnMouseClick = OnSearchCancelButtonClick;
        }
    }
    /// <summary>
    /// 搜索框选中回调函数
    /// </summary>
    /// <param name="go">搜索框gameobject对象</param>
    /// <param name="state">搜索框的选中状态</param>
    void SearchInputSelectStatus(GameObject go, bool state)
    {
        // The animation runs only while the box is empty: selecting an empty box expands it and
        // shows the cancel button, and deselecting while it is still empty collapses it again.
        // Once text is present, the bar stays expanded.
        if (string.IsNullOrEmpty(_searchInput.value))
        {
            if (!state)
            {
                _searchTween.PlayReverse();
            }
            else
            {
                _searchTween.PlayForward();
            }
            _searchCancelButton.gameObject.SetActive(state);
        }
    }
    /// <summary>
    /// 清除搜索按钮的鼠标点击回调函数
    /// </summary>
    /// <param name="eventObj">窗口控件对象</param>
    void OnSearchCancelButtonClick(WindowWidget eventObj)
    {
        // The bar is always collapsed. If text is present, it is cleared and submitted, and
        // CurrentSearchStr is left to the input's change handling; if the box is already empty,
        // only CurrentSearchStr is reset.
        _searchTween.PlayReverse();
        _searchCancelButton.gameObject.SetActive(false);
        if (!string.IsNullOrEmpty(_searchInput.value))
        {
            _searchInput.value = null;
            _searchInput.Submit();
        }
        else
        {
            CurrentSearchStr = string.Empty;
        }
    }
    #endregion

    #region "更多"界面控制

    /// <summary>
    /// 初始化"更多"界面窗口控件函数
    /// </summary>
    void InitMorePageWidgets()
    {
        _merchantButton = GetWidget("Merchant_Button");
        if (_merchantButton != null)
        {
            _merchantButton.OnMouseClick = OnMerchantButtonClick;
        }
        _clientsButton = GetWidget("Clients_Button");
        if (_clientsButton != null)
        {
            _clientsButton.OnMouseClick = OnClientButtonClick;
        }
        _moreButton = GetWidget("More_Button");
        if (_moreButton != null)
        {
            _moreButton.OnMouseClick = OnMoreButtonClick;
        }
        _productCenterButton = GetWidget("ProductCenter_Button");
        if (_productCenterButton != null)
        {
            _productCenterButton.OnMouseClick = ProductCenterButtonClick;
        }
        _panoramasButton = GetWidget("Panoramas_Button");
        if (_panoramasButton != null)
        {
            _panoramasButton.OnMouseClick = OnPanoramasButtonClick;
        }

        // The token decides the layout. On success the token is passed on so trial accounts can be
        // told apart. On failure the server message, if any, is shown as a toast and the
        // three-button layout is used.
        ModelInfo.GetToken((tokenKV) =>
        {
            if (tokenKV.Key)
            {
                ResetMorePageButtonsPosition(tokenKV.Value);
            }
            else
            {
                if (tokenKV.Value != null)
                {
                    PopupsManager.ShowToastShortTime(tokenKV.Value.errmsg);
                }
                ResetMorePageButtonsPosition();
            }
        });
    }

    /// <summary>
    /// 刷新界面上的5个控件位置
    /// </summary>
    void ResetMorePageButtonsPosition(TokenResponseModel token = null)
    {
        int spacing;
        int buttonLength = _merchantButton.GetComponent<UIWidget>().height;
        // Without a token the method returns early, so Global.IsTryoutAccount keeps whatever value
        // it had.
        if (token == null)
        {
            spacing = (_moreTween.GetComponent<UIWidget>().height + buttonLength) / 4;
            SetMoreButtonsPosition(spacing, false);
            return;
        }
        if (token.IsTryoutAccount())
        {
            spacing = (_moreTween.GetComponent<UIWidget>().height + buttonLength) / 4;
            SetMoreButtonsPosition(spacing, false);
        }
        else
        {
            spacing = (_moreTween.GetComponent<UIWidget>().height + buttonLength) / 6;
            SetMoreButtonsPosition(spacing, true);
        }

        // Only trial accounts get the reduced three-button panel.
        Global.IsTryoutAccount = token.IsTryoutAccount();
    }

    /// <summary>
    /// 初始化函数
    /// </summary>
    /// <param name="length">两个按钮间的间隔</param>
    void SetMoreButtonsPosition(int length, bool all)
    {
        if (all)
        {
            // 如果控件数量为5
            int startPos = -length >> 1;
            // startPos is (-length) >> 1, because the unary minus applies before the shift, so the
            // five buttons are centred on 0. With length 120, startPos is -60 and the buttons sit
            // at y = 240, 120, 0, -120 and -240.
            _merchantButton.transform.localPosition = new Vector3(0, startPos + 2.5f * length);
            _productCenterButton.transform.localPosition = new Vector3(0, startPos + 1.5f * length);
            _panoramasButton.transform.localPosition = new Vector3(0, startPos + 0.5f * length);
            _clientsButton.transform.localPosition = new Vector3(0, startPos + -0.5f * length);
            _moreButton.transform.localPosition = new Vector3(0, startPos + -1.5f * length);

            // On screens that are not wide, the buttons are enlarged by 1.2 in every axis.
            if (!ResolutionUtility.IsWideScreen)
            {
                _merchantButton.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
                _productCenterButton.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
                _panoramasButton.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
                _clientsButton.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
                _moreButton.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
            }
        }
        else
        {   //如果控件数量为3
            // Three buttons at +length, 0 and -length; with length 180 that is y = 180, 0 and
            // -180.
            _merchantButton.transform.localPosition = new Vector3(0, length);
            _clientsButton.gameObject.SetActive(false);
            _panoramasButton.gameObject.SetActive(false);
            _productCenterButton.transform.localPosition = new Vector3(0, 0);
            _moreButton.transform.localPosition = new Vector3(0, -length);
            if (!ResolutionUtility.IsWideScreen)
            {
                _merchantButton.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
                _productCenterButton.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
                _moreButton.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
            }
        }
    }
    #endregion

    /// <summary>
    /// 根据场景类型初始化事件回调
    /// </summary>
    public void InitializeScenes()
    {
        //根据滤镜条件查询场景并初始化展示
        if (CurrentSceneCategory.Equals(SceneCategory.Universal))
        {
            // A null result becomes an empty list, so InsRoomSceneList can read Count and the grid
            // is cleared. The search text is read from the input on every call.
            ModelManager.GetRoomScenes((roomScenes) =>
            {
                if (roomScenes == null)
                {
                    InsRoomSceneList(new List<RoomSceneItemModel>());
                }
                else
                {
                    InsRoomSceneList(roomScenes);
                }
            }, CurrentRoomTypeId, CurrentStyleId, CurrentCacheType, CurrentSortType, _searchInput.value, SceneSearchType.SceneName);
        }
        else if (CurrentSceneCategory.Equals(SceneCategory.HouseType))
        {
            // House-type query with the same filters, keyed by CurrentHouseTypeId instead of the
            // room type.
            ModelManager.GetHouseScenes((houseScenes) =>
            {
                if (houseScenes == null)
                {
                    InsHouseSceneList(new List<HouseSceneItemModel>());
                }
                else
                {
                    InsHouseSceneList(houseScenes);
                }
            }, CurrentHouseTypeId, CurrentStyleId, CurrentCacheType, CurrentSortType, _searchInput.value, SceneSearchType.SceneName);
        }
        else
        {   //从城市列表选进来的搜索
            // Every other category lists the house types of CurrentCity, filtered only by the
            // search text.
            ModelManager.GetHouseScenesFromCity(CurrentCity, _searchInput.value, (houseScenes) =>
            {
                if (houseScenes == null)
                {
                    InsHouseSceneList(new List<HouseSceneItemModel>());
                }
                else
                {
                    InsHouseSceneList(houseScenes);
                }
            });
        }
    }
    /// <summary>
    /// 从选择的楼盘下搜索场景
    /// </summary>
    public void InitializeScenesFromRealEstateItemModel(bool sync = false)
    {
        // Queries the house types of CurrentRealEstate, using the search text and the same
        // null-to-empty handling as InitializeScenes.
        ModelManager.GetHouseScenesFromRealEstate(CurrentRealEstate, _searchInput.value, (houseScenes) =>
        {
            if (houseScenes == null)
            {
                InsHouseSceneList(new List<HouseSceneItemModel>());
            }
            else
            {
                InsHouseSceneList(houseScenes);
            }
        });
    }
    /// <summary>
    /// 从“我的场景”中点击回到上一级页面时刷新当前场景数据集合
    /// </summary>
    public void ResetCurrentSceneCondition()
    {
        // The search is cleared first, and only when there is one, so the bar collapses and the
        // input is emptied before the filters return to their defaults. CurrentSceneCategory
        // itself is kept.
        if (!string.IsNullOrEmpty(CurrentSearchStr))
        {
            OnSearchCancelButtonClick(_searchCancelButton);
        }
        CurrentRoomTypeId = 1;
        CurrentHouseTypeId = 1;
        CurrentCity = null;
        CurrentRealEstate = null;
        CurrentStyleId = 1;
        CurrentCacheType = CacheType.All;
        CurrentSortType = SortType.None;
    }
    /// <summary>
    /// 初始化场景缩略图列表
    /// </summary>
    /// <param name="roomScenes">场景数据集合</param>
    public void InsRoomSceneList(List<RoomSceneItemModel> roomScenes)
    {
        _curRooms = roomScenes;
        // The index bounds run from -Count to 0, for example -12 to 0 for 12 rooms.
        _scenesContent.minIndex = -_curRooms.Count;
        _scenesContent.maxIndex = 0;
        _scenesContent.InitializeRooms(roomScenes);
        _scenesContent.onInitializeItem = InitializeItem;
    }
    /// <summary>
    /// 初始化户型图列表
    /// </summary>
    /// <param name="houseScenes">场景数据集合</param>
    public void InsHouseSceneList(List<HouseSceneItemModel> houseScenes)
    {
        _curHouses = houseScenes;
        _scenesContent.minIndex = -_curHouses.Count;
        _scenesContent.maxIndex = 0;
        _scenesContent.InitializeHouseType(houseScenes);
        _scenesContent.onInitializeItem = InitializeItem;
    }
    /// <summary>
    /// 初始化场景缩略图的数据
    /// </summary>
    /// <param name="go">GameObject对象</param>
    /// <param name="realIndex">真实的数据下标</param>
    void InitializeItem(Transform go, int realIndex)
    {
        // Cells are filled from whichever list belongs to CurrentSceneCategory, so the category
        // must not change between loading a list and filling its cells.
        if (CurrentSceneCategory == SceneCategory.Universal)
        {
            // realIndex indexes the list of the current category directly. The city category
            // lists house types too, so it takes the second branch.
            go.GetComponent<SceneItem>().InitRoomScene(_curRooms[realIndex], false);
        }
        else
        {
            go.GetComponent<SceneItem>().InitHouseTypeScene(_curHouses[realIndex], false);
        }
    }

    /// <summary>
    /// 透明按钮的鼠标点击回调函数
    /// </summary>
    /// <param name="eventObj">窗口控件对象</param>
    void OnWindowButtonClick(WindowWidget eventObj)
    {
        // Tapping the transparent button closes the "more" panel if it is open, and does nothing
        // otherwise.
        if (_isMoreShow)
        {
            SwitchTweener(_moreTween, false, (show) =>
            {
                _isMoreShow = show;
            });
        }
    }
    /// <summary>
    /// 展开“更多”页面按钮的鼠标点击回调函数
    /// </summary>
    /// <param name="eventObj">窗口控件对象</param>
    void OnShowMoreButtonClick(WindowWidget eventObj)
    {
        // Toggles the panel. _isMoreShow is updated when the tween starts, not when it finishes.
        if (_isMoreShow)
        {
            SwitchTweener(_moreTween, false, (show) =>
            {
                _isMoreShow = show;
            });
        }
        else
        {
            SwitchTweener(_moreTween, true, (show) =>
            {
                _isMoreShow = show;
            });
        }
    }
    /// <summary>
    /// 同步按钮的鼠标点击回调函数
    /// </summary>
    /// <param name="eventObj">窗口控件对象</param>
    public void OnSyncButtonClick(WindowWidget eventObj)
    {

        // The rotation tween spins the sync icon, and the transparent button blocks other taps
        // until the sync callback runs.
        _syncButton.GetComponent<TweenRotation>().enabled = true;
        _windowButton.gameObject.SetActive(true);
        ModelManager.OnSync(() =>
        {
            _syncButton.GetComponent<TweenRotation>().enabled = false;
            // The rotation is reset to identity so the icon does not stay stuck at whatever angle
            // it had when the spin stopped.
            if (_syncButton.transform.localRotation.z != 0)
            {
                _syncButton.transform.localRotation = Quaternion.Euler(0, 0, 0);
            }
            _windowButton.gameObject.SetActive(false);
            // After sync, the store info, the scene list and the categories window are refreshed,
            // followed by the global refresh.
            RefreshWindowHome();
            Global.Refresh();
        });
    }
    /// <summary>
    /// 刷新主界面函数
    /// </summary>
    public void RefreshWindowHome()
    {
        // On success the store is replaced and its title redrawn; on failure the error message, if
        // any, is shown and the old store is kept.
        ModelInfo.GetStoreInfo((storeKV) =>
        {
            if (storeKV.Key)
            {
                Global.Store = storeKV.Value;
                // The title is drawn again by its type, as at start.
                ShowTitle(storeKV.Value.GetTitleType());
            }
            else if (storeKV.Value != null)
            {
                PopupsManager.ShowToastShortTime(storeKV.Value.errmsg);
            }
        }, false);

        // Each category reloads its own list and refreshes the matching view in the categories
        // window.
        if (CurrentSceneCategory.Equals(SceneCategory.Universal))
        {
            InitializeScenes();
            WindowSceneCategories.Instance.OnSingleRefresh();
        }
        else if (CurrentSceneCategory.Equals(SceneCategory.HouseType))
        {
            InitializeScenes();
            WindowSceneCategories.Instance.OnHouseTypeRefresh();
        }
        else
        {
            // Inside the city category, the list comes from the chosen real estate when there is
            // one, and from the city otherwise.
            if (CurrentRealEstate == null)
            {
                InitializeScenes();
                WindowSceneCategories.Instance.OnRealestateRefresh();
            }
            else
            {
                InitializeScenesFromRealEstateItemModel(false);
                WindowSceneCategories.Instance.OnRealestateRefresh();
            }
        }
    }
    /// <summary>
    /// 筛选按钮的鼠标点击回调函数
    /// </summary>
    /// <param name="eventObj">窗口控件对象</param>
    void OnFiltrateButtonClick(WindowWidget eventObj)
    {
        WindowSceneCategories.Instance.ShowWindow();
    }
    #region 按钮动画
    /// <summary>
    /// 动画组件切换状态函数
    /// </summary>
    /// <param name="tweener">动画组件对象</param>
    /// <param name="show">播放动画组件的方式，正放或倒放</param>
    /// <param name="callback">执行回调函数</param>
    void SwitchTweener(UITweener tweener, bool show, Action<bool> callback)
    {
        // The transparent button's visibility follows show, and the callback gets show right after
        // the tween starts.
        if (show)
        {
            tweener.PlayForward();
        }
        else
        {
            tweener.PlayReverse();
        }
        _windowButton.gameObject.SetActive(show);
        if (callback != null)
        {
            callback(show);
        }
    }
    #endregion
    /// <summary>
    /// 搜索栏内容发生变化的回调函数
    /// </summary>
    void OnSearch()
    {
        // The raw text is stored even when it is a lone newline, but that value does not start a
        // query.
        CurrentSearchStr = _searchInput.value;
        if (_searchInput.value.Equals("\n"))
        {
            return;
        }
        // The same real-estate-or-other choice as in RefreshWindowHome, so the search stays within
        // the chosen real estate.
        if (CurrentRealEstate == null)
        {
            InitializeScenes();
        }
        else
        {
            InitializeScenesFromRealEstateItemModel(false);
        }
    }
    #region 更多界面的按钮
    /// <summary>
    /// 并跳转商家列表窗口回调函数
    /// </summary>
    /// <param name="eventObj">窗口控件对象</param>
    void OnMerchantButtonClick(WindowWidget eventObj)
    {
        OpenNewWindow(WindowID.WindowID_Merchant);
    }
    /// <summary>
    /// 并跳转客户列表窗口回调函数
    /// </summary>
    /// <param name="eventObj">窗口控件对象</param>
    void OnClientButtonClick(WindowWidget eventObj)
    {
        OpenNewWindow(WindowID.WindowID_Client);
    }
    /// <summary>
    /// 关闭“更多”页面回调函数
    /// </summary>
    /// <param name="eventObj">窗口控件对象</param>
    void OnMoreButtonClick(WindowWidget eventObj)
    {
        // Unlike OpenNewWindow, the home window stays visible under the "more" window.
        CloseMorePage();
        WindowManager.Instance.CreatWindow(WindowID.WindowID_More);
    }
    /// <summary>
    /// 跳转产品中心窗口函数
    /// </summary>
    /// <param name="eventObj">窗口控件对象</param>
    void ProductCenterButtonClick(WindowWidget eventObj)
    {
        OpenNewWindow(WindowID.WindowID_ProductCenter);
    }
    /// <summary>
    /// 跳转全景图窗口回调函数
    /// </summary>
    /// <param name="eventObj">窗口控件对象</param>
    void OnPanoramasButtonClick(WindowWidget eventObj)
    {
        OpenNewWindow(WindowID.WindowID_Panoramas);
        // Set after the window is created so that WindowPanoramas.Instance exists; it records this
        // window as the one to return to.
        WindowPanoramas.Instance.LastWindowID = ID;
    }
    /// <summary>
    /// 跳转其他窗口函数
    /// </summary>
    /// <param name="id">窗口ID</param>
    /// <param name="callback">执行回调函数</param>
    void OpenNewWindow(WindowID id, Action callback = null)
    {
        // The panel is closed first, then the target window is created and the home window hidden;
        // the callback is handed to HideWindow.
        CloseMorePage();
        WindowManager.Instance.CreatWindow(id);
        WindowManager.Instance.HideWindow(ID, callback);
    }
    /// <summary>
    /// 关闭"更多"页面函数
    /// </summary>
    void CloseMorePage()
    {
        // The panel is moved straight to its resting x position for the screen width, with no
        // animation.
        if (ResolutionUtility.IsWideScreen)
        {
            _moreContainer.localPosition = new Vector3(-216, 0);
        }
        else
        {
            _moreContainer.localPosition = new Vector3(-280f, 0);
        }
        _windowButton.gameObject.SetActive(false);
        // The tween is reset so the next opening plays from the start.
        _moreTween.ResetToBeginning();
        _isMoreShow = false;
    }
    #endregion

    /// <summary>
    /// 在打开该窗口刷新函数
    /// </summary>
    public void Refresh()
    {
        // Called when returning to the home window, for example from the house-type window. If a
        // search is active, the search box is selected again.
        CurSceneItem.RefreshUseLabel();
        if (!string.IsNullOrEmpty(CurrentSearchStr))
        {
            _searchInput.isSelected = true;
        }
    }
    /// <summary>
    /// 显示缩略图函数
    /// </summary>
    public void ShowScenesTexture()
    {
        for (int i = 0, len = _sceneItems.Length; i < len; i++)
        {
            // Calls SetItems on every scene item cached at start.
            _sceneItems[i].SetItems();
        }
    }

    void OnCloseWindow()
    {
        // Runs on logout and closes this window through the window manager.
        WindowManager.Instance.CloseWindow(ID);
    }

    void OnDestroy()
    {
        ModelManager.onLogoutEvent -= OnCloseWindow;
    }
}
