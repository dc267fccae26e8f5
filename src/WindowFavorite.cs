/*
 * Shows the signed-in user's favourite products in a wrap list and keeps it in step with the
 * product page. Start hooks logout to closing the window, finds the back button and the wrap
 * content, then asks ModelManager for favourites and hands them to InsProducts. InsProducts stores
 * the list and points the wrap content at InitializeItem so that each visible row gets its
 * product. RefreshFavorite repeats the load without the empty-list toast. The back button closes
 * this window, clears the product center's favourite mode and opens the product center.
 */
using com.sytelor;
using System;
using System.Collections.Generic;
using UIFrameWork;
using UnityEngine;

/// <summary>
/// 收藏界面.
/// </summary>
public class WindowFavorite : BaseWindow
{
    /// <summary>
    /// Assigned in InitWindowOnAwake so that other windows can reach the live favourites window.
    /// </summary>
    public static WindowFavorite Instance;

    /// <summary>
    /// 商城按钮.
    /// </summary>
    private WindowWidget _backButton;
    /// <summary>
    /// 商品集合.
    /// </summary>
    private MultipleWrapContent _goodsContent;

    /// <summary>
    /// 当前数据.
    /// </summary>
    List<GoodsCommonItemModel> _curGoodList;

    protected override void SetWindowID()
    {
        ID = WindowID.WindowID_Favorite;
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

        ModelManager.GetFavoriteProducts(favorites =>
        {
            InsProducts(favorites, () =>
            {
                PopupsManager.ShowToastShortTime(Configuration.Prompts[PromptID.NoneFavorites]);
            }
            );
        });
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

        _goodsContent = GameUtility.FindChild(transform, "Good_WrapContent").GetComponent<MultipleWrapContent>();
    }

    /// <summary>
    /// 商品插入.
    /// </summary>
    /// <param name="goodList">商品列表.</param>
    /// <param name="callback">空集合情况的回调.</param>
    public void InsProducts(List<GoodsCommonItemModel> goodList, Action callback = null)
    {
        // A failed load (null) leaves the list as it was.
        if (goodList == null)
        {
            return;
        }
        _curGoodList = goodList;
        // The wrap content gets the range from minus the count up to zero; for example, 4
        // favourites give minIndex -4 and maxIndex 0.
        _goodsContent.minIndex = -goodList.Count;
        _goodsContent.maxIndex = 0;
        _goodsContent.InitializeProducts(goodList, callback);
        _goodsContent.onInitializeItem = InitializeItem;
    }

    /// <summary>
    /// 商品数据和显示关联
    /// </summary>
    void InitializeItem(Transform go, int realIndex)
    {
        go.GetComponent<ProductPrefab>().Produt = _curGoodList[realIndex];
    }

    /// <summary>
    /// 刷新收藏.
    /// </summary>
    public void RefreshFavorite()
    {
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
        OnCloseWindow();
        // Cleared before the product center reopens, so products clicked there no longer send the
        // favourites window as the return window.
        WindowProductCenter.Instance.IsFavorite = false;
        WindowManager.Instance.CreatWindow(WindowID.WindowID_ProductCenter);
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
        // Paired with the subscription in Start, so a destroyed window is no longer called on
        // logout.
        ModelManager.onLogoutEvent -= OnCloseWindow;
    }
}
