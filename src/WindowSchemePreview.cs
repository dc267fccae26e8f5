/*
 * Shows a screen capture of the scene without UI above a list of detail items, one for each shown
 * entry, and captures that page as an image to share. Start wires the widgets, requests the
 * screenshot and builds the list from RoomSceneInfo. InsSchemeDetaiels creates the items, grows
 * the two background sprites to fit them, and then calls Reposition to stack them. The static
 * Instance, set on awake, lets WindowShare call CatchPicture. CatchPicture hides the top bar and
 * scroll bar, captures a rectangle of the UI, passes the image to ShareManager for the chosen
 * target, and restores the bars.
 */
using System.Collections.Generic;
using UnityEngine;
using UIFrameWork;
using com.sytelor;
using Object = UnityEngine.Object;
public class WindowSchemePreview : BaseWindow
{
    /// <summary>
    /// Set in InitWindowOnAwake. WindowShare reaches CatchPicture through this field.
    /// </summary>
    public static WindowSchemePreview Instance;
    private GameObject _top;                                         // 顶栏区域
    private UIScrollView _mScrollView;
    private GameObject _mScrollBar;
    private WindowWidget _backButton;
    private WindowWidget _shareButton;
    private UITexture _houseTexture;                                 // 装饰效果预览区域
    private UISprite _background;                                    // 整个文档区域的Background
    private UISprite _grayground;                                    // 整个文档区域的Grayground
    private GameObject _schemeParent;                                // 放batch Item的组父节点
    /// <summary>
    /// The same gap is used when summing heights in InsSchemeDetaiels and when placing items in
    /// Reposition, so the sprites and the item positions stay in step.
    /// </summary>
    private int _spacing = 20;                                       // 上下batchItem间隔
    /// <summary>
    /// Read once in InitWidgets, before any growth, so the height sums always start from the
    /// designed size rather than an already grown one.
    /// </summary>
    private int _basicWriteHeight;                                   // Background初始高度
    private int _basicGrayHeight;                                    // Grayground初始高度
    private Transform _leftTop;
    private Transform _rightCenter;
    [HideInInspector] public bool ContainDetails;
    [HideInInspector] public bool IsHD;
    protected override void SetWindowID()
    {
        ID = WindowID.WindowID_SchemePreview;
    }
    protected override void InitWindowOnAwake()
    {
        base.InitWindowOnAwake();
        Type = WindowType.Normal;
        Instance = this;
    }
    void Start()
    {
        ModelManager.onLogoutEvent += OnCloseWindow;
        InitWidgets();
        // The thumbnail shows until the capture returns. A null capture shows a toast and closes
        // this window.
        _houseTexture.mainTexture = Global.Thumbnail;
        ScreenshotUtility.CaptureScreenWithoutUI((tex =>
        {
            if (tex == null)
            {
                PopupsManager.ShowToastShortTime("获取图片失败");
                OnCloseWindow();
                return;
            }
            _houseTexture.mainTexture = tex;
        }));

        // The list is built only when the scene info has at least one entry. Otherwise the page
        // shows the screenshot alone.
        if (RoomSceneInfo.Read().List != null && RoomSceneInfo.Read().List.Count > 0) 
        {
            InsSchemeDetaiels(RoomSceneInfo.Read().List);
        }
        
    }
    private void InitWidgets()
    {
        _top = GameUtility.FindChild(transform, "Top_Panel");
        _mScrollBar = GameUtility.FindChild(transform, "ScrollBar");
        _backButton = GetWidget("Back_Button");
        if (_backButton != null) _backButton.OnMouseClick = OnBackButtonClick;
        _shareButton = GetWidget("Share_Button");
        if (_shareButton != null) _shareButton.OnMouseClick = OnShareButtonClick;
        _houseTexture = GameUtility.FindChild(transform, "Scheme_Texture").GetComponent<UITexture>();
        _background = GameUtility.FindChild(transform, "Background").GetComponent<UISprite>();
        _basicWriteHeight = _background.height;
        _grayground = GameUtility.FindChild(transform, "Grayground").GetComponent<UISprite>();
        _basicGrayHeight = _grayground.height;
        _schemeParent = GameUtility.FindChild(transform, "SchemeParent");
        _leftTop = GameUtility.FindChild(_houseTexture.transform, "LeftTop").transform;
        _rightCenter = GameUtility.FindChild(_houseTexture.transform, "RightCenter").transform;
    }

    private void OnBackButtonClick(WindowWidget eventObj)
    {
        WindowManager.Instance.CloseWindow(WindowID.WindowID_SchemePreview);
        // Going back also cancels the save in the main window.
        WindowMain.Instance.CancelSave();
    }

    private void OnShareButtonClick(WindowWidget eventObj)
    {
        WindowManager.Instance.CreatWindow(WindowID.WindowID_Share);
    }

    // 图片预览窗口的列表数据
    void InsSchemeDetaiels(List<RoomSceneSchemeModel> schemeList)
    {
        string path = WindowResourceDefine.ItemDir + WindowResourceDefine.itemPath[ItemID.ItemID_SchemeDetail];
        GameObject itemPrefab = Resources.Load<GameObject>(path);
        List<SchemeDetailItem> list = new List<SchemeDetailItem>();

        int _allItemHeight = 0;

        for (int i = 0,ct = schemeList.Count; i < ct; i++)
        {
			// Entries with a null PavingType are skipped. Of the rest, only those with IsShow set
			// get an item.
			if (schemeList[i].PavingType == null) 
			{
				continue;
			}
			
            if (schemeList[i].IsShow)
            {
                GameObject go = GameUtility.CreatItem(_schemeParent,itemPrefab);
                SchemeDetailItem detailItem = go.GetComponent<SchemeDetailItem>();
                detailItem.Scheme = schemeList[i];       // 该项模板中放置的内容是RoomSchemeModel的一项，一项对应一个batch
                list.Add(detailItem);
            }
        }

        // Worked example: two items of heights 300 and 200 with spacing 20 give 320 + 220 = 540.
        for (int i = 0, ct = list.Count; i < ct; i++)
        {
            _allItemHeight += list[i].ItemHeight + _spacing;                                 //  所有batch高度 + 间距 高度
        }
        // Continuing the example with a base gray height of 100 and a base white height of 400:
        // the gray height is 100 + 540 + 25 = 665, and the background is 400 + 665 + 25 = 1090.
        // The background is computed second because it includes the new gray height.
        _grayground.height = _basicGrayHeight + _allItemHeight + 25;
        _background.height = _basicWriteHeight + _grayground.height + 25;
        Reposition(_schemeParent.transform);
    }

    /// <summary>
    /// Stacks the children from the top down, each one below the previous by the previous item's
    /// height plus _spacing. On non-wide screens the first child is forced to y = -200; on wide
    /// screens it keeps its own position as the anchor. Example on a non-wide screen with heights
    /// 300, 200 and 100: y = -200, then -200 - 300 - 20 = -520, then -520 - 200 - 20 = -740.
    /// </summary>
    public void Reposition(Transform parent)
    {
        Vector3 position = Vector3.zero;
        if (!ResolutionUtility.IsWideScreen)
        {
            position = new Vector3(0, -200, 0);
        }
        int preSize = 0;   // 前一个高度
        for (int i = 0, ct = parent.childCount; i < ct; i++)
        {
            SchemeDetailItem temp = parent.GetChild(i).GetComponent<SchemeDetailItem>();
            if (i == 0)
            {
                if (!ResolutionUtility.IsWideScreen)
                {
                    position = new Vector3(0, -200, 0);
                    temp.transform.localPosition = position;
                }
                else
                {
                    position = temp.transform.localPosition;
                }
                preSize = temp.ItemHeight;
            }
            else
            {
                temp.transform.localPosition = position + new Vector3(0, -preSize - _spacing, 0);
                position = temp.transform.localPosition;
                preSize = temp.ItemHeight;
            }
        }
    }


    /// <summary>
    /// Both corners are converted into the UI root's local space. In detail mode the bottom-right
    /// corner is the gray sprite's position moved 960 to the right and down by its height, so the
    /// capture covers the whole list. Otherwise it is the RightCenter marker on the house texture,
    /// so the capture covers the picture area only.
    /// </summary>
    public void CatchPicture(ShareType type, bool isDetail, bool isHD, System.Action callback)
    {
        _top.SetActive(false);
        _mScrollBar.SetActive(false);

        Vector3 leftTop = Global.UIRoot.InverseTransformPoint(_leftTop.position);
        Vector3 rightBottom;
        if (isDetail)
        {
            rightBottom = Global.UIRoot.InverseTransformPoint(_grayground.transform.position) + new Vector3(960, -_grayground.height, 0);
        }
        else
        {
            rightBottom = Global.UIRoot.InverseTransformPoint(_rightCenter.position);
        }

        ScreenshotUtility.CaptureScreenWithUICamera(leftTop, rightBottom, ((path, tex) =>
        {
            // When the capture fails, the bars are restored and nothing is shared.
            if (tex == null)
            {
                _top.SetActive(true);
                _mScrollBar.SetActive(true);
                return;
            }
            switch (type)
            {
                case ShareType.ToAlbum:
                    ShareManager.Instance.ShareImageToAlbum(tex);
                    break;
                case ShareType.ToWeChatFriend:
                    ShareManager.Instance.ShareLocalImageToWeChatFriend(path);
                    break;
                case ShareType.ToWeChatMoment:
                    ShareManager.Instance.ShareLocalImageToWeChatMoment(path);
                    break;
                case ShareType.ToQQ:
                    ShareManager.Instance.ShareLocalImageToQQ(path);
                    break;
            }
            // The bars come back after the share call, so they are left out of the captured image.
            _top.SetActive(true);
            _mScrollBar.SetActive(true);
        }), isHD);

        // The callback runs right after CaptureScreenWithUICamera is called, not from inside the
        // capture callback. WindowShare passes its own close method here.
        if (callback != null)
        {
            callback();
        }
    }
    /// <summary>
    /// 最外层关闭窗口接口
    /// </summary>
    private void OnCloseWindow()
    {
        WindowManager.Instance.CloseWindow(ID);
    }
    void OnDestroy()
    {
        ModelManager.onLogoutEvent -= OnCloseWindow;
    }
}
