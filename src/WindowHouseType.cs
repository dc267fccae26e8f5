/*
 * Shows the house-type plan selected on the home window and makes its hotspots clickable. A
 * hotspot opens its room scene in the main window and then hides this window and the home window.
 * Back returns to the home window, and logout closes this window.
 */
using System;
using UnityEngine;
using com.sytelor;
using UIFrameWork;
/// <summary>
/// 户型图窗口脚本
/// </summary>
public class WindowHouseType : BaseWindow
{
    #region 子控件
    /// <summary>
    /// "返回"按钮
    /// </summary>
    WindowWidget _backButton;
    /// <summary>
    /// 户型名称
    /// </summary>
    UILabel _houseName;
    /// <summary>
    /// 户型图挂载父节点
    /// </summary>
    GameObject _houseParent;
    /// <summary>
    /// 户型图对象
    /// </summary>
    HouseSceneItemModel _house;
    #endregion

    #region Event Functions

    /// <summary>
    /// 设置窗口ID
    /// </summary>
    protected override void SetWindowID()
    {
        ID = WindowID.WindowID_HouseType;
    }
    protected override void InitWindowOnAwake()
    {
        base.InitWindowOnAwake();

        // Window type is set after the base Awake setup.
        Type = WindowType.Normal;
    }

    void Start()
    {
        ModelManager.onLogoutEvent += OnCloseWindow;
        _backButton = GetWidget("Back_Button");
        if (_backButton != null)
        {
            _backButton.OnMouseClick = OnBackButtonClick;
        }
        _houseName = GameUtility.FindChild(transform, "HouseName_Label").GetComponent<UILabel>();
        _houseParent = GameUtility.FindChild(transform, "HouseType_Parent");

        // If no plan is selected on the home window, nothing is loaded.
        if (WindowHome.Instance.CurHouse != null)
        {
            InitWindow(WindowHome.Instance.CurHouse);
        }
    }
    #endregion

    #region 户形图展示界面

    /// <summary>
    /// 初始化户型图窗口
    /// </summary>
    /// <param name="house">户型图对象</param>
    void InitWindow(HouseSceneItemModel house)
    {
        _house = house;
        _houseName.text = _house.GetName();

        // The map is loaded under the parent node. The callback closes the popup whether or not
        // loading succeeded. GetComponentsInChildren includes the root, so the map root gets the
        // click handler as well.
        house.OpenHotspotMap(_houseParent.transform, (obj) =>
        {
            PopupsManager.Close();

            if (obj != null)
            {
                Transform[] btns = obj.GetComponentsInChildren<Transform>();
                for (int i = 0, iLen = btns.Length; i < iLen; i++)
                {
                    UIEventListener.Get(btns[i].gameObject).onClick = OnHotSpotClick;
                }
            }
        });
    }
    /// <summary>
    /// 返回按钮回调函数
    /// </summary>
    /// <param name="eventObj">窗口控件对象</param>
    void OnBackButtonClick(WindowWidget eventObj)
    {
        // The home window is created before its Instance is refreshed, and this window is closed
        // last.
        WindowManager.Instance.CreatWindow(WindowID.WindowID_Home);
        WindowHome.Instance.Refresh();
        WindowManager.Instance.CloseWindow(WindowID.WindowID_HouseType);
    }
    /// <summary>
    /// 热点点击回调函数
    /// </summary>
    /// <param name="go">被点击热点对象</param>
    void OnHotSpotClick(GameObject go)
    {
        //判断当前指针是否被禁用
        if (UICamera.currentTouchID == -2)
        {
            return;
        }
        // The loading popup is closed on every path of the callback below.
        PopupsManager.ShowLoading();
        HotSpotInfo info = go.GetComponent<HotSpotInfo>();
        _house.OpenRoomScene(info.RoomSceneCode, (obj) =>
        {
            if (obj != null)
            {
                WindowManager.Instance.CreatWindow(WindowID.WindowID_Main);
                // The two hides are chained so that the loading popup closes only after both
                // windows are hidden. If the room scene fails to open, the popup closes at once.
                WindowManager.Instance.HideWindow(WindowID.WindowID_HouseType, () =>
                {
                    WindowManager.Instance.HideWindow(WindowID.WindowID_Home, () =>
                    {
                        PopupsManager.Close();
                    });
                });
            }
            else
            {
                PopupsManager.Close();
            }
        });

    }
    #endregion

    void OnCloseWindow()
    {
        WindowManager.Instance.CloseWindow(ID);
    }

    void OnDestroy()
    {
        ModelManager.onLogoutEvent -= OnCloseWindow;
    }
}
