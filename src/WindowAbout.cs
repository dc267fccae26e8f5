/*
 * Runs the about window: it shows the app version, dials the number shown on the consult button
 * and opens the address shown on the official button. Back recreates the more window and closes
 * this one. On wide screens a logout closes it as well.
 */
using System;
using UIFrameWork;
using com.sytelor;
using UnityEngine;

public class WindowAbout : BaseWindow
{
    UILabel _versionLabel;
    UILabel _consultLabel;
    UILabel _officalLabel;

    WindowWidget _backButton;
    WindowWidget _consultButton;
    WindowWidget _officalButton;

    private OfficialInfoResponseModel _officalInfo;

    protected override void SetWindowID()
    {
        ID = WindowID.WindowID_About;
    }

    protected override void InitWindowOnAwake()
    {
        base.InitWindowOnAwake();
        this.Type = WindowType.Normal;
    }

    void Start()
    {
        // The handler is added only on wide screens, but OnDestroy always removes it; C# allows
        // removing a handler that was never added.
        if (ResolutionUtility.IsWideScreen)
        {
            ModelManager.onLogoutEvent += OnCloseWindow;
        }
        InitWidgets();
        _versionLabel.text = Application.version;
    }

    void InitWidgets()
    {
        _backButton = GetWidget("Back_Button");
        if (_backButton != null)
        {
            _backButton.OnMouseClick = OnBackButtonClick;
        }

        _consultButton = GetWidget("Consult_Button");
        if (_consultButton != null)
        {
            _consultButton.OnMouseClick = OnConsultButtonClick;
        }

        _officalButton = GetWidget("Officia_Button");
        if (_officalButton != null)
        {
            _officalButton.OnMouseClick = OnOfficalButtonClick;
        }

        _versionLabel = GameUtility.FindChild(transform, "Version_Label").GetComponent<UILabel>();
        // The first label under each button holds the phone number and the address that the two
        // click handlers use. This needs both buttons to be present.
        _consultLabel = _consultButton.GetComponentInChildren<UILabel>();
        _officalLabel = _officalButton.GetComponentInChildren<UILabel>();
    }

    void OnBackButtonClick(WindowWidget eventObj)
    {
        Singleton<WindowManager>.Instance.CreatWindow(WindowID.WindowID_More);
        Singleton<WindowManager>.Instance.CloseWindow(WindowID.WindowID_About);
    }

    void OnConsultButtonClick(WindowWidget eventObj)
    {
        NativeManager.CallPhone(_consultLabel.text);
        // On Android and iPhone, after the call request, the confirm box without a title is
        // widened to 500.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            GameUtility.FindChild(Global.UIRoot, "ConfirmWithoutTitle").GetComponent<MessageBox>()._SetBackgroundWidth= 500;
        }
    }

    void OnOfficalButtonClick(WindowWidget eventObj)
    {
        // An empty official label opens nothing.
        if (!string.IsNullOrEmpty(_officalLabel.text))
        {
            NativeManager.OpenURL(_officalLabel.text);
        }
    }

    void OnCloseWindow()
    {
        Singleton<WindowManager>.Instance.CloseWindow(this.ID);
    }

    void OnDestroy()
    {
        ModelManager.onLogoutEvent -= OnCloseWindow;
    }
}
