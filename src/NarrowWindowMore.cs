/*
 * Shows the logged-in account and switches between the calculator, about, FAQ and language windows
 * with toggles, and also offers full-screen, logout and quit controls. Start subscribes to the
 * logout event, wires every widget in InitWidgets, fills the account label and matches the
 * full-screen indicator to the current screen mode. The fields share one piece of state,
 * _currentToggle, which names the window that is open now. SwitchWindow closes that window before
 * opening the next one, and OnCloseWindow closes it together with this window. InitWidgets opens
 * the calculator and makes it current, so a window is already open when the first toggle click
 * arrives.
 */
using UnityEngine;
using UIFrameWork;
using com.sytelor;

public class NarrowWindowMore : BaseWindow
{
    private WindowWidget _backButton;
    private WindowWidget _quitButton;
    private UILabel _accountLabel;
    private WindowToggle _calculatorToggle;
    private WindowToggle _aboutToggle;
    private WindowToggle _faqToggle;
    private WindowToggle _languageToggle;
    private WindowWidget _fullScreenButton;
    private WindowWidget _exitButton;
    /// <summary>
    /// Taken from the full-screen button and its children. They play forward on entering full
    /// screen and in reverse on leaving it, so the button's look follows the screen mode.
    /// </summary>
    private TweenColor _colorTween;
    private TweenPosition _posTween;
    /// <summary>
    /// The toggle whose window is open now. SwitchWindow and OnCloseWindow both read its WindowID,
    /// so it must be set before either runs; InitWidgets sets it to the calculator toggle.
    /// </summary>
    private WindowToggle _currentToggle;
    protected override void SetWindowID()
    {
        ID = WindowID.WindowID_More;
    }
    protected override void InitWindowOnAwake()
    {
        base.InitWindowOnAwake();
        Type = WindowType.Normal;
    }

    void Start()
    {
        // On logout this window and its open window are closed. OnDestroy removes the handler so a
        // destroyed window is not called.
        ModelManager.onLogoutEvent += OnCloseWindow;
        InitWidgets();
        // This has to come after InitWidgets, because that is where the label is found.
        _accountLabel.text = LoginInfo.Read().Account;
        // Only the full-screen case is handled here. In windowed mode the tweens stay at their
        // starting state, which is the reverse end.
        if (UnityEngine.Screen.fullScreen)
        {
            _colorTween.PlayForward();
            _posTween.PlayForward();
        }
    }

    private void InitWidgets()
    {
        _backButton = GetWidget("Back_Button");
        if (_backButton != null)
        {
            _backButton.OnMouseClick = OnBackButtonClick;
        }
        _quitButton = GetWidget("Quit_Button");
        if (_quitButton != null)
        {
            _quitButton.OnMouseClick = OnQuitButtonClick;
        }
        // Configuration hides the quit button whether or not a click handler was attached above.
        if (!AppConfig.ShowShutdownButton)
        {
            _quitButton.gameObject.SetActive(false);
        }
        _accountLabel = GameUtility.FindChild(transform, "Account_Label").GetComponent<UILabel>();
        _calculatorToggle = GameUtility.FindChild(transform, "Calculator_Toggle").GetComponent<WindowToggle>();
        if (_calculatorToggle != null)
        {
            _calculatorToggle.WindowID = WindowID.WindowID_Calculator;
            _calculatorToggle.OnMouseClick = OnCalculatorToggleClick;
            // The calculator window is created up front and its toggle is made current, so it is
            // the window showing when this menu opens.
            WindowManager.Instance.CreatWindow(WindowID.WindowID_Calculator);
            SetCurrentToggle(_calculatorToggle);
        }
        _aboutToggle = GameUtility.FindChild(transform, "About_Toggle").GetComponent<WindowToggle>();
        if (_aboutToggle != null)
        {
            _aboutToggle.WindowID = WindowID.WindowID_About;
            _aboutToggle.OnMouseClick = OnAboutToggleClick;
        }
        _faqToggle = GameUtility.FindChild(transform, "Faq_Toggle").GetComponent<WindowToggle>();
        if (_faqToggle != null)
        {
            _faqToggle.WindowID = WindowID.WindowID_Faq;
            _faqToggle.OnMouseClick = OnFaqToggleClick;
        }
        _languageToggle = GameUtility.FindChild(transform, "Language_Toggle").GetComponent<WindowToggle>();
        if (_languageToggle != null)
        {
            _languageToggle.WindowID = WindowID.WindowID_Language;
            _languageToggle.OnMouseClick = OnLanguageToggleClick;
        }
        _fullScreenButton = GetWidget("Full_Toggle");
        if (_fullScreenButton != null)
        {
            _fullScreenButton.OnMouseClick = OnFullScreenClick;
            // On mobile the whole full-screen control, meaning the button's parent object, is
            // hidden.
            if (Application.isMobilePlatform)
            {
                _fullScreenButton.transform.parent.gameObject.SetActive(false);
            }
        }
        // The tweens are read even on mobile, because Start and SwitchFullScreen play them without
        // checking for null.
        _colorTween = _fullScreenButton.GetComponent<TweenColor>();
        _posTween = _fullScreenButton.GetComponentInChildren<TweenPosition>();
        _exitButton = GetWidget("Exit_Button");
        if (_exitButton != null)
        {
            _exitButton.OnMouseClick = OnExitButtonClick;
        }
    }

    private void Update()
    {
        // Escape flips the mode the same way the full-screen button does. For example, in full
        // screen it calls SwitchFullScreen(false), which sets the resolution and reverses the
        // tweens.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (Screen.fullScreen)
                SwitchFullScreen(false);
            else
                SwitchFullScreen(true);
        }
    }

    public void SetCurrentToggle(WindowToggle toggle)
    {
        _currentToggle = toggle;
    }

    private void OnBackButtonClick(WindowWidget eventObj)
    {
        // Closes the open window and this one, then returns to the home window.
        OnCloseWindow();
        WindowManager.Instance.CreatWindow(WindowID.WindowID_Home);
    }

    private void OnCalculatorToggleClick(WindowToggle eventObj)
    {
        SwitchWindow(WindowID.WindowID_Calculator, eventObj);
    }

    private void OnAboutToggleClick(WindowToggle eventObj)
    {
        SwitchWindow(WindowID.WindowID_About, eventObj);
    }

    private void OnFaqToggleClick(WindowToggle eventObj)
    {
        SwitchWindow(WindowID.WindowID_Faq, eventObj);
    }

    private void OnLanguageToggleClick(WindowToggle eventObj)
    {
        SwitchWindow(WindowID.WindowID_Language, eventObj);
    }

    /// <summary>
    /// Clicking the toggle that is already current does nothing, so its window is not closed and
    /// reopened. Otherwise the steps run in this order: uncheck the old toggle, close its window,
    /// create the new one, and only then record the new toggle. Until that last step,
    /// _currentToggle still names the window that has to be closed.
    /// </summary>
    private void SwitchWindow(WindowID id, WindowToggle eventObj)
    {
        if (_currentToggle == eventObj)
        {
            return;
        }
        _currentToggle.Value = false;
        WindowManager.Instance.CloseWindow(_currentToggle.WindowID);
        WindowManager.Instance.CreatWindow(id);
        SetCurrentToggle(eventObj);
    }

    private void OnFullScreenClick(WindowWidget go)
    {
        if (Screen.fullScreen)
            SwitchFullScreen(false);
        else
            SwitchFullScreen(true);
    }

    private void SwitchFullScreen(bool v)
    {
        // The resolution is applied first, then the indicator tweens play forward for full screen
        // or in reverse for windowed.
        ResolutionUtility.SetResolution(v);
        if (v)
        {
            _colorTween.PlayForward();
            _posTween.PlayForward();
        }
        else
        {
            _colorTween.PlayReverse();
            _posTween.PlayReverse();
        }
    }

    private void OnExitButtonClick(WindowWidget eventObj)
    {
        // Logout runs only from the confirm callback. Cancel has no action.
        PopupsManager.ShowConfirm(Configuration.Prompts[PromptID.ReminderLogout], Configuration.Prompts[PromptID.Logout], Configuration.Prompts[PromptID.Cancel], () =>
        {
            ModelManager.OnLogout(false);
        }, null);
    }

    private void OnQuitButtonClick(WindowWidget eventObj)
    {
        Application.Quit();
    }

    /// <summary>
    /// 最外层关闭窗口接口
    /// </summary>
    private void OnCloseWindow()
    {
        // Closes the currently open window first and then this window. Both the back button and
        // the logout event use this.
        WindowManager.Instance.CloseWindow(_currentToggle.WindowID);
        WindowManager.Instance.CloseWindow(ID);
    }

    private void OnDestroy()
    {
        ModelManager.onLogoutEvent -= OnCloseWindow;
    }
}
