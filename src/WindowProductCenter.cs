/*
 * Runs the product center: a searchable, filterable product list with a three-level category menu,
 * an asset download control and a link to favourites. Start wires the widgets, picks the download
 * icon from AssetManager progress, loads products for the current search text and class, and fills
 * the first table with the top-level categories. Each search, category click or menu close calls
 * ModelManager.GetFilterProducts with _curSearchStr and a class. The result goes through
 * InsProducts into the wrap content, which fills its rows through InitializeItem. _curSearchStr
 * and _curGoodsClass carry the filter between these calls, while the three toggle fields and
 * _secondShow/_thirdShow track which menu levels are open and selected.
 */
using com.sytelor;
using System;
using System.Collections.Generic;
using System.Linq;
using UIFrameWork;
using UnityEngine;

/// <summary>
/// 商品中心主界面.
/// </summary>
public class WindowProductCenter : BaseWindow
{
    /// <summary>
    /// Assigned in InitWindowOnAwake. ProductPrefab reads IsFavorite through it, and
    /// WindowFavorite's back button sets IsFavorite false through it.
    /// </summary>
    public static WindowProductCenter Instance;

    /// <summary>
    /// 搜索字符.
    /// </summary>
    [HideInInspector]
    private string _curSearchStr = string.Empty;
    /// <summary>
    /// 商城按钮.
    /// </summary>
    private WindowWidget _backButton;
    /// <summary>
    /// 下载按钮.
    /// </summary>
    private WindowWidget _downloadButton;
    /// <summary>
    /// 下载进度.
    /// </summary>
    private UILabel _downloadLabel;
    /// <summary>
    /// 收藏按钮.
    /// </summary>
    private WindowWidget _collectButton;
    /// <summary>
    /// 搜索界面.
    /// </summary>
    private UIInput _searchInput;
    private TweenPosition _searchTween;
    private WindowWidget _searchCancelButton;
    /// <summary>
    /// 分类系列.
    /// </summary>
    private GameObject _balckBg;
    private Transform _firstContainer;
    private GameObject _nextButton;
    private UIScrollView _firstScrollerView;
    private UITable _firstTable;
    private Transform _secondContainer;
    private TweenScale _secondTween;
    private WindowWidget _secondColseButton;
    private UITable _secondTable;
    private Transform _thirdContainer;
    private TweenScale _thirdTween;
    private WindowWidget _thirdColseButton;
    private UITable _thirdTable;
    private UIWidget _container;
    /// <summary>
    /// 商品集合.
    /// </summary>
    private MultipleWrapContent _goodsContent;

    /// <summary>
    /// 当前显示的商品列表.
    /// </summary>
    List<GoodsCommonItemModel> _curGoodList;
    /// <summary>
    /// Read-only view of the list most recently passed to InsProducts; after the first call it is
    /// never null, because a null result is replaced by an empty list.
    /// </summary>
    public List<GoodsCommonItemModel> CurGoodList
    {
        get
        {
            return _curGoodList;
        }
    }

    /// <summary>
    /// 当前显示的商品种类.
    /// </summary>
    public GoodsClassItemModel _curGoodsClass;

    /// <summary>
    /// Set by OnCollectButtonClick before favourites open and cleared by WindowFavorite's back
    /// button. ProductPrefab checks it to tell the product page to return to favourites.
    /// </summary>
    [HideInInspector]
    public bool IsFavorite = false;

    /// <summary>
    /// Holds the selected toggle at each menu level. A click on a different toggle switches the old
    /// one's Value off, and closing a level sets that level's field back to null.
    /// </summary>
    private GoodClassToggle _currentFirstToggle = null;
    private GoodClassToggle _currentSecondToggle = null;
    private GoodClassToggle _currentThirdToggle = null;
    /// <summary>
    /// True while the second or third menu container is open. The click handlers use them to decide
    /// whether to refill an open level, open a closed one or close it.
    /// </summary>
    private bool _secondShow = false;
    private bool _thirdShow = false;
    /// <summary>
    /// Never changed, so the categories window is never closed from here.
    /// </summary>
    private bool isFirstShowCategories = true;

    protected override void SetWindowID()
    {
        ID = WindowID.WindowID_ProductCenter;
    }

    /// <summary>
    /// 窗口初始化.
    /// </summary>
    protected override void InitWindowOnAwake()
    {
        base.InitWindowOnAwake();
        Instance = this;
        Type = WindowType.Normal;
    }

    /// <summary>
    /// 脚本开始.
    /// </summary>
    void Start()
    {
        //注册事件
        ModelManager.onLogoutEvent += OnCloseWindow;
        //初始化窗体主要按钮
        InitMainWidgets();
        InitSeriseWidgets();

        // Progress of exactly 0 or 1 counts as idle and shows the download button. Any value in
        // between means a download is running, so the percentage label is shown and Update keeps
        // it current.
        if (AssetManager.Instance.Progress == 0f || AssetManager.Instance.Progress == 1f)
        {
            SwitchDownloadIcon(false);
        }
        else
        {
            SwitchDownloadIcon(true);
        }

        ModelManager.GetFilterProducts(_curSearchStr, _curGoodsClass, allProducts =>
        {
            // A null or empty result is only logged. InsProducts still runs, turning null into an
            // empty list, and it gets the no-result toast as its empty callback.
            if (allProducts == null || allProducts.Count < 1)
            {
                Debug.Log("Data loading failed!");
            }
            InsProducts(allProducts, () =>
            {
                PopupsManager.ShowToastShortTime(Configuration.Prompts[PromptID.SearchProductNone]);
            }
            );
        });

        // Categories go into the first table only when the request succeeds (Key true) and returns
        // at least one class.
        ModelInfo.GetGoodsClass(goodClassKV =>
        {
            if (goodClassKV.Key)
            {
                if (goodClassKV.Value.list != null && goodClassKV.Value.list.Count > 0)
                    InsProSeries(goodClassKV.Value.list, _firstTable);
            }
        },false);
    }

    /// <summary>
    /// 初始化类别组件.
    /// </summary>
    private void InitSeriseWidgets()
    {
        // Each menu level has a container and a table that the category items are created under;
        // levels two and three also have a TweenScale and a close button. BG_Container's height is
        // changed as levels open and close.
        _firstContainer = GameUtility.FindChild(transform, "FirstSeries_Container").transform;
        _nextButton = GameUtility.FindChild(transform, "Next_Button");
        _firstScrollerView = GameUtility.FindChild(_firstContainer, "Scroll View").GetComponent<UIScrollView>();
        _firstTable = GameUtility.FindChild(_firstContainer, "Table").GetComponent<UITable>();

        _secondContainer = GameUtility.FindChild(transform, "SecondSeries_Container").transform;
        _secondTween = _secondContainer.GetComponent<TweenScale>();
        _secondColseButton = GetWidget("SecondClose_Button");
        if (_secondColseButton != null)
        {
            _secondColseButton.OnMouseClick = OnSecondCloseButtonClick;
        }
        _secondTable = GameUtility.FindChild(_secondContainer, "Table").GetComponent<UITable>();

        _thirdContainer = GameUtility.FindChild(transform, "ThirdSeries_Container").transform;
        _thirdTween = _thirdContainer.GetComponent<TweenScale>();
        _thirdColseButton = GetWidget("ThirdClose_Button");
        if (_thirdColseButton != null)
        {
            _thirdColseButton.OnMouseClick = OnThirdCloseButtonClick;
        }
        _thirdTable = GameUtility.FindChild(_thirdContainer, "Table").GetComponent<UITable>();

        _container = GameUtility.FindChild(transform, "BG_Container").GetComponent<UIWidget>();
    }

    /// <summary>
    /// 插入商品系列. 
    /// </summary>
    public void InsProSeries(List<GoodsClassItemModel> classes, UITable parent , int level = 1)
    {
        // Loads the category item prefab from Resources and creates one copy per class under the
        // given table. The callback then runs for each created item with its index.
        string path = WindowResourceDefine.ItemDir + WindowResourceDefine.itemPath[ItemID.ItemID_GoodSeriesItem];
        GameObject itemObj = Resources.Load(path) as GameObject;
        int listLength = classes.Count;
        GameUtility.InstantiatePrefabList(listLength, parent.transform, itemObj, (obj, index) =>
        {
            GoodClassToggle gct = obj.GetComponent<GoodClassToggle>();
            gct.SetToggle(classes[index], level);
            // The level decides which click handler the toggle gets; a level outside 1 to 3 gets
            // no handler.
            if (level == 1)
            {
                gct.OnMouseClick = OnFirstClassToggleClick;
            } 
            else if(level == 2)
            {
                gct.OnMouseClick = OnSecondClassToggleClick;
            }
            else if (level == 3)
            {
                gct.OnMouseClick = OnThirdClassToggleClick;
            }
            // Done once, on the last item: the table is told to reposition. For the top level, the
            // next button is shown only when the scroll view reports that it can move
            // horizontally.
            if (index == listLength - 1)
            {
                parent.repositionNow = true;
                if (level == 1)
                {
                    if (_firstScrollerView.canMoveHorizontally)
                    {
                        _nextButton.SetActive(true);
                    } 
                    else
                    {
                        _nextButton.SetActive(false);
                    }
                }
            }
        });
    }

    /// <summary>
    /// 第一级别按钮点击.
    /// </summary>
    /// <param name="eventObj">按钮.</param>
    private void OnFirstClassToggleClick(GoodClassToggle eventObj)
    {
        // A click on a different top-level toggle first closes an open third level. If the second
        // level is open, it is refilled with the new class's children, or closed when there are
        // none; if it is shut, it opens only when there are children. The old toggle is switched
        // off at the end.
        if (_currentFirstToggle != null && _currentFirstToggle != eventObj)
        {
            if (_thirdShow)
            {
                SwitchThirdClass(false);
            }
            if (_secondShow)
            {
                if (eventObj.Categories.stc_children != null && eventObj.Categories.stc_children.Count > 0)
                {
                    InsProSeries(eventObj.Categories.stc_children, _secondTable, eventObj.Level + 1);
                }
                else
                {
                    SwitchSecondClass(false);
                }
            } 
            else
            {
                if (eventObj.Categories.stc_children != null && eventObj.Categories.stc_children.Count > 0)
                {
                    SwitchSecondClass(true);
                    InsProSeries(eventObj.Categories.stc_children, _secondTable, eventObj.Level + 1);
                }
            }
            _currentFirstToggle.Value = false;
        } 
        else
        {
            // On a first click, or a click on the same toggle again, the second level is opened
            // and filled only when the class has children.
            if (eventObj.Categories.stc_children != null && eventObj.Categories.stc_children.Count > 0)
            {
                SwitchSecondClass(true);
                InsProSeries(eventObj.Categories.stc_children, _secondTable, eventObj.Level + 1);
            }
        }
        _currentFirstToggle = eventObj;
        // Filtered products keep the current search text; _curGoodsClass is updated only when the
        // result arrives, from the clicked toggle, as closing the menu meanwhile forgets it.
        ModelManager.GetFilterProducts(_curSearchStr, _currentFirstToggle.Categories, products =>
        {
            _curGoodsClass = eventObj.Categories;
            InsProducts(products, () =>
            {
                PopupsManager.ShowToastShortTime(Configuration.Prompts[PromptID.SearchProductNone]);
            }
            );
        });
    }

    /// <summary>
    /// 第二级别按钮点击.
    /// </summary>
    /// <param name="eventObj">按钮.</param>
    private void OnSecondClassToggleClick(GoodClassToggle eventObj)
    {
        // Same pattern one level down: a different second-level toggle refills or closes an open
        // third level, or opens a shut one when there are children, and then the old toggle is
        // switched off.
        if (_currentSecondToggle != null && _currentSecondToggle != eventObj)
        {
            if (_thirdShow)
            {
                if (eventObj.Categories.stc_children != null && eventObj.Categories.stc_children.Count > 0)
                {
                    InsProSeries(eventObj.Categories.stc_children, _thirdTable, eventObj.Level + 1);
                }
                else
                {
                    SwitchThirdClass(false);
                }
            } 
            else
            {
                if (eventObj.Categories.stc_children != null && eventObj.Categories.stc_children.Count > 0)
                {
                    SwitchThirdClass(true);
                    InsProSeries(eventObj.Categories.stc_children, _thirdTable, eventObj.Level + 1);
                }
            }
            _currentSecondToggle.Value = false;
        }
        else
        {
            if (eventObj.Categories.stc_children != null && eventObj.Categories.stc_children.Count > 0)
            {
                SwitchThirdClass(true);
                InsProSeries(eventObj.Categories.stc_children, _thirdTable, eventObj.Level + 1);
            }
        }
        _currentSecondToggle = eventObj;
        ModelManager.GetFilterProducts(_curSearchStr, _currentSecondToggle.Categories, products =>
        {
            _curGoodsClass = eventObj.Categories;
            InsProducts(products, () =>
            {
                PopupsManager.ShowToastShortTime(Configuration.Prompts[PromptID.SearchProductNone]);
            }
            );
        });
    }

    /// <summary>
    /// 第三级别按钮点击.
    /// </summary>
    /// <param name="eventObj">按钮.</param>
    private void OnThirdClassToggleClick(GoodClassToggle eventObj)
    {
        // Level three has no deeper menu, so only the toggle switch and the filter request remain.
        if (_currentThirdToggle != null && _currentThirdToggle != eventObj)
        {
            _currentThirdToggle.Value = false;
        }
        _currentThirdToggle = eventObj;
        ModelManager.GetFilterProducts(_curSearchStr, _currentThirdToggle.Categories, products =>
        {
            _curGoodsClass = eventObj.Categories;
            InsProducts(products, () =>
            {
                PopupsManager.ShowToastShortTime(Configuration.Prompts[PromptID.SearchProductNone]);
            }
            );
        });
    }

    /// <summary>
    /// 打开关闭第二级别菜单.
    /// </summary>
    /// <param name="open">打开关闭.</param>
    private void SwitchSecondClass(bool open)
    {
        // Container height steps by 120 for each open level: 120 with only the first table, 240
        // with the second and 360 with the third.
        if (open)
        {
            _container.height = 240;
            _secondTween.PlayForward();
            _secondContainer.gameObject.SetActive(true);
            _secondShow = true;
        }
        else
        {
            _container.height = 120;
            _secondTween.PlayReverse();
            _secondContainer.gameObject.SetActive(false);
            _secondShow = false;
            // Closing a level also switches off and forgets its selected toggle. A later click at
            // that level is then handled as a first click.
            if (_currentSecondToggle != null)
            {
                _currentSecondToggle.Value = false;
                _currentSecondToggle = null;
            }
        }
    }

    private void SwitchThirdClass(bool open)
    {
        if (open)
        {
            _container.height = 360;
            _thirdTween.PlayForward();
            _thirdContainer.gameObject.SetActive(true);
            _thirdShow = true;
        }
        else
        {
            // Closing the third level returns to the two-level height of 240. Callers that also
            // close the second level call SwitchSecondClass afterwards, which sets the height to
            // 120.
            _container.height = 240;
            _thirdTween.PlayReverse();
            _thirdContainer.gameObject.SetActive(false);
            _thirdShow = false;
            if (_currentThirdToggle != null)
            {
                _currentThirdToggle.Value = false;
                _currentThirdToggle = null;
            }
        }
    }

    private void OnSecondCloseButtonClick(WindowWidget eventObj)
    {
        // The third level is closed first, so SwitchSecondClass runs last and leaves the height at
        // 120.
        if (_thirdShow)
        {
            SwitchThirdClass(false);
        }
        SwitchSecondClass(false);
        // The top-level choice is cleared as well, so the request below is made for no class.
        _currentFirstToggle.Value = false;
        _currentFirstToggle = null;
        // Passing null as the class lists all products for the current search text, and the class
        // is forgotten so that a later search or cancel looks through all products too.
        ModelManager.GetFilterProducts(_curSearchStr, null, allProducts =>
        {
            _curGoodsClass = null;
            if (allProducts == null || allProducts.Count < 1)
            {
                Debug.Log("Data loading failed!");
            }
            InsProducts(allProducts, () =>
                {
                    PopupsManager.ShowToastShortTime(Configuration.Prompts[PromptID.SearchProductNone]);
                }
            );
        });
    }
    private void OnThirdCloseButtonClick(WindowWidget eventObj)
    {
        // Closing only the third level falls back to the first-level class. firstClass is captured
        // now, so the callback uses the class that was selected when the menu closed.
        SwitchThirdClass(false);
        _currentSecondToggle.Value = false;
        _currentSecondToggle = null;
        GoodsClassItemModel firstClass = _currentFirstToggle.Categories;
        ModelManager.GetFilterProducts(_curSearchStr, firstClass, products =>
        {
            _curGoodsClass = firstClass;
            InsProducts(products, () =>
            {
                PopupsManager.ShowToastShortTime(Configuration.Prompts[PromptID.SearchProductNone]);
            }
            );
        });
    }

    /// <summary>
    /// 改变下载样式.
    /// </summary>
    /// <param name="isLoading">是否在跟新.</param>
    private void SwitchDownloadIcon(bool isLoading)
    {
        // Button and label are never shown together: the label takes the button's place while
        // loading.
        if (isLoading)
        {
            _downloadButton.gameObject.SetActive(false);
            _downloadLabel.gameObject.SetActive(true);
        }
        else
        {
            _downloadButton.gameObject.SetActive(true);
            _downloadLabel.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 脚本刷新.
    /// </summary>
    private void Update()
    {
        if (_downloadLabel.gameObject.activeSelf)
        {
            // Progress of exactly 1 swaps back to the button. Otherwise the label shows the
            // truncated whole percent; for example, 0.456 gives (int)45.6, shown as 45%.
            if (AssetManager.Instance.Progress == 1f)
            {
                SwitchDownloadIcon(false);
            }
            else
            {
                _downloadLabel.text = (int)(AssetManager.Instance.Progress * 100) + "%";
            }
        }
    }

    /// <summary>
    /// 初始化窗体主要按钮.
    /// </summary>
    private void InitMainWidgets()
    {
        _backButton = GetWidget("Back_Button");
        if (_backButton != null)
        {
            _backButton.OnMouseClick = OnBackButtonClick;
        }

        _downloadButton = GetWidget("Download_Button");
        if (_downloadButton != null)
        {
            _downloadButton.OnMouseClick = OnDownloadButtonClick;
            // Both download widgets start hidden; Start then shows one of them through
            // SwitchDownloadIcon.
            _downloadButton.gameObject.SetActive(false);
        }

        _downloadLabel = GameUtility.FindChild(transform, "Download_Label").GetComponent<UILabel>();
        if (_downloadLabel != null)
        {
            _downloadLabel.gameObject.SetActive(false);
        }

        _collectButton = GetWidget("Collect_Button");
        if (_collectButton != null)
        {
            _collectButton.OnMouseClick = OnCollectButtonClick;
        }

        _searchInput = GameUtility.FindChild(transform, "Search_Input").GetComponent<UIInput>();
        if (_searchInput != null)
        {
            // Select events drive the search field's slide animation, and each change of the
            // input's text runs OnSearch.
            UIEventListener.Get(_searchInput.gameObject).onSelect = SearchInputSelectStatus;
            EventDelegate.Add(_searchInput.onChange, OnSearch);
        }
        _searchCancelButton = GetWidget("Cancel_Button");
        if (_searchCancelButton != null)
        {
            _searchCancelButton.OnMouseClick = OnSearchCancelButtonClick;
        }

        // Looked up among the input's children, so it needs _searchInput to have been found above.
        _searchTween = _searchInput.GetComponentInChildren<TweenPosition>();
        _goodsContent = GameUtility.FindChild(transform, "Good_WrapContent").GetComponent<MultipleWrapContent>();
    }

    /// <summary>
    /// 输入框选中状态.
    /// </summary>
    /// <param name="go">本窗口的gameobject.</param>
    /// <param name="state">选中状态.</param>
    private void SearchInputSelectStatus(GameObject go, bool state)
    {
        // The animation and cancel button change only while the field is empty. Selecting an empty
        // field slides it forward and shows cancel, and deselecting an empty field reverses both;
        // when there is text, neither changes.
        if (!state)
        {
            if (string.IsNullOrEmpty(_searchInput.value))
            {
                _searchTween.PlayReverse();
                _searchCancelButton.gameObject.SetActive(false);
            }
        }
        else
        {
            if (string.IsNullOrEmpty(_searchInput.value))
            {
                _searchTween.PlayForward();
                _searchCancelButton.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// 删除框x按钮.
    /// </summary>
    /// <param name="eventObj">按钮本体.</param>
    private void OnSearchCancelButtonClick(WindowWidget eventObj)
    {
        _searchTween.PlayReverse();
        _searchCancelButton.gameObject.SetActive(false);
        _searchInput.value = null;
        _searchInput.Submit();
    }

    /// <summary>
    /// 搜索.
    /// </summary>
    private void OnSearch()
    {
        // A value that is just a newline is ignored, which leaves _curSearchStr and the list
        // unchanged. Any other value, including an empty one, becomes the search text and
        // refilters within the current class.
        if (_searchInput.value.Equals("\n"))
        {
            return;
        }
        _curSearchStr = _searchInput.value;
        ModelManager.GetFilterProducts(_curSearchStr, _curGoodsClass, (goodsList) =>
        {
            InsProducts(goodsList, () =>
                {
                    PopupsManager.ShowToastShortTime(Configuration.Prompts[PromptID.SearchProductNone]);
                }
            );
        });
    }

    /// <summary>
    /// 插入商品集合.
    /// </summary>
    /// <param name="goodList">需要假如的集合数据.</param>
    /// <param name="callback">空集合情况的回调.</param>
    public void InsProducts(List<GoodsCommonItemModel> goodList, Action callback = null)
    {
        // A null result becomes an empty list, so a failed load empties the display;
        // WindowFavorite's InsProducts instead keeps its old list.
        _curGoodList = goodList ?? new List<GoodsCommonItemModel>();
        // The range runs from minus the count up to zero; for example, 12 products give minIndex
        // -12 and maxIndex 0.
        _goodsContent.minIndex = -_curGoodList.Count;
        _goodsContent.maxIndex = 0;
        _goodsContent.InitializeProducts(_curGoodList, callback);
        _goodsContent.onInitializeItem = InitializeItem;
    }

    /// <summary>
    /// 商品数据和显示关联
    /// </summary>
    void InitializeItem(Transform go, int realIndex)
    {
        // realIndex picks the row's product from _curGoodList. The ProductPrefab setter then fills
        // the row and registers its click handler once.
        go.GetComponent<ProductPrefab>().Produt = _curGoodList[realIndex];
    }

    /// <summary>
    /// 下载按钮点击.
    /// </summary>
    /// <param name="eventObj">按钮本体.</param>
    private void OnDownloadButtonClick(WindowWidget eventObj)
    {
        string reminder = string.Empty;
        // A carrier data network picks the ReminderWifiNull prompt, and any other network the
        // ReminderWifi prompt; either one is shown in a Download/Cancel confirm.
        if (NetworkUtility.IsCarrierDataNetwork)//运营商网络
        {
            reminder = Configuration.Prompts[PromptID.ReminderWifiNull];
        }
        else
        {
            reminder = Configuration.Prompts[PromptID.ReminderWifi];
        }
        PopupsManager.ShowConfirm(reminder,
                                    Configuration.Prompts[PromptID.Download], Configuration.Prompts[PromptID.Cancel],
                                    () =>
                                    {
                                        // The icon switches to the label before the download
                                        // starts, so Update tracks progress at once; Cancel passes
                                        // null and does nothing.
                                        SwitchDownloadIcon(true);
                                        //开始下载商品数据
                                        AssetManager.Instance.DownloadAllProductsAndPavings();
                                    },
                                    null
                                );
    }

    /// <summary>
    /// 我的收藏按钮点击.
    /// </summary>
    /// <param name="eventObj">按钮本体.</param>
    private void OnCollectButtonClick(WindowWidget eventObj)
    {
        // The flag is set before hiding, so products opened from favourites return there. The
        // favourites window is created only after this one has been hidden.
        IsFavorite = true;
        WindowManager.Instance.HideWindow(ID, () =>
        {
            WindowManager.Instance.CreatWindow(WindowID.WindowID_Favorite);
        });
    }

    /// <summary>
    /// 刷新收藏.
    /// </summary>
    public void RefreshFavorite()
    {
        // Loads favourites into this window's own list; a null result empties it through
        // InsProducts.
        ModelManager.GetFavoriteProducts(favorites =>
        {
            InsProducts(favorites);
        });
    }

    /// <summary>
    /// 返回按钮点击函数.
    /// </summary>
    /// <param name="eventObj">事件物体.</param>
    private void OnBackButtonClick(WindowWidget eventObj)
    {
        WindowManager.Instance.CloseWindow(WindowID.WindowID_ProductCenter);
        if(!isFirstShowCategories) {
            WindowManager.Instance.CloseWindow(WindowID.WindowID_ProductCategories);
        }
        WindowManager.Instance.CreatWindow(WindowID.WindowID_Home);
    }

    /// <summary>
    /// 关闭窗口.
    /// </summary>
    private void OnCloseWindow()
    {
        Singleton<WindowManager>.Instance.CloseWindow(ID);
    }

    /// <summary>
    /// 脚本销毁.
    /// </summary>
    private void OnDestroy()
    {
        // Paired with the logout subscription in Start.
        ModelManager.onLogoutEvent -= OnCloseWindow;
        
    }
}
