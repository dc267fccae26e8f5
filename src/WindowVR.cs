using com.sytelor;
using UIFrameWork;
using UnityEngine;

/// <summary>
/// VR view of the room or panorama under it: the stereo cameras are on while it is open, and its
/// back button turns them off and shows the window it was opened from again.
/// </summary>
public class WindowVR : BaseWindow
{
    public static WindowVR Instance;

    /// <summary>
    /// The hidden window to show again on the way back.
    /// </summary>
    public BaseWindow LastWindow;

    WindowWidget _backButton;

    protected override void SetWindowID()
    {
        ID = WindowID.WindowID_VR;
    }

    protected override void InitWindowOnAwake()
    {
        base.InitWindowOnAwake();
        this.Type = WindowType.Normal;
        Instance = this;
    }

    void Start()
    {
        _backButton = GetWidget("Back_Button");
        if (_backButton != null)
        {
            _backButton.OnMouseClick = OnBackButtonClick;
        }
        VRUtility.Enable(true);
    }

    void OnBackButtonClick(WindowWidget eventObj)
    {
        VRUtility.Enable(false);
        WindowManager.Instance.CloseWindow(ID);
        WindowManager.Instance.CreatWindow(LastWindow.ID);
    }
}
