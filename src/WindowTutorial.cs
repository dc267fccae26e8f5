using UIFrameWork;
using UnityEngine;

/// <summary>
/// First-run guide over the main window; a tap anywhere closes it.
/// </summary>
public class WindowTutorial : BaseWindow
{
    public static WindowTutorial Instance;

    /// <summary>
    /// The guide to the editing screen, shown when the first room opens.
    /// </summary>
    [SerializeField]
    GameObject _mainGuide;
    /// <summary>
    /// The guide to the preview mode, shown when it is first turned on.
    /// </summary>
    [SerializeField]
    GameObject _previewGuide;

    WindowWidget _windowButton;

    /// <summary>
    /// True for the guide to the editing screen, false for the guide to the preview mode.
    /// </summary>
    public bool IsFirst
    {
        set
        {
            _mainGuide.SetActive(value);
            _previewGuide.SetActive(!value);
        }
    }

    protected override void SetWindowID()
    {
        ID = WindowID.WindowID_Tutorial;
    }

    protected override void InitWindowOnAwake()
    {
        base.InitWindowOnAwake();
        this.Type = WindowType.PopUp;
        Instance = this;
        _windowButton = GetWidget("Window_Button");
        if (_windowButton != null)
        {
            _windowButton.OnMouseClick = OnWindowButtonClick;
        }
    }

    void OnWindowButtonClick(WindowWidget eventObj)
    {
        WindowManager.Instance.CloseWindow(ID);
    }
}
