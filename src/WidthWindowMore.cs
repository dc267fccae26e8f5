/*
 * Runs the "more" menu window: Start wires its buttons, shows the logged-in account, marks the
 * active language and sets the full-screen toggle's tweens to match the current screen mode. The
 * calculator, about and FAQ buttons open their window and close this one. The language buttons
 * switch localization, then resync the model before refreshing the home window. A logout handler
 * is added in Start and removed in OnDestroy, so a logout raised anywhere closes this window.
 */
using System;
using UnityEngine;
using UIFrameWork;
using com.sytelor;
using Lean;

public class WidthWindowMore : BaseWindow
{
    private WindowWidget _backButton;
    private WindowWidget _quitButton;
    private UILabel _accountLabel;
    private WindowWidget _calculatorButton;
    private UISprite _buttonsBg;
    private WindowWidget _aboutButton;
    private WindowWidget _faqButton;
    private WindowWidget _chineseButton;
    private WindowWidget _englishButton;
    private WindowWidget _fullScreenButton;
    private WindowWidget _exitButton;
    /// <summary>
    /// Color and position tweens on the full-screen toggle: played forward for the full-screen look
    /// and reversed for windowed, by Start and by SwitchFullScreen.
    /// </summary>
    private TweenColor _colorTween;
    private TweenPosition _posTween;
    private GameObject _chineseMark;
    private GameObject _englishMark;
    protected override void SetWindowID()
    {
        ID = WindowID.WindowID_More;
    }

    protected override void InitWindowOnAwake()
    {
        base.InitWindowOnAwake();
        this.Type = WindowType.Normal;
    }

    void Start()
    {
        // Lets a logout close this window. OnDestroy removes the handler so a destroyed window is
        // not called.
        ModelManager.onLogoutEvent += OnCloseWindow;
        // InitWidgets must run before the next lines, because it fills _accountLabel, the tweens
        // and the language marks they use.
        InitWidgets();
        _accountLabel.text = LoginInfo.Read().Account;
        // The toggle's tweens start in the windowed pose, so when the app is already full screen
        // they are played forward to match.
        if (Screen.fullScreen)
        {
            _colorTween.PlayForward();
            _posTween.PlayForward();
        }
        SetCurrentLanguage();
    }

    /// <summary>
    /// Shows the mark for the active language. InitWidgets has already hidden both marks, so a
    /// language value other than these two literal names leaves both hidden.
    /// </summary>
    private void SetCurrentLanguage()
    {
        switch (LeanLocalization.CurrentLanguage)
        {
            case "English":
                _englishMark.SetActive(true);
                break;
            case "Chinese":
                _chineseMark.SetActive(true);
                break;
        }
    }

    private void InitWidgets()
    {
        //widget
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
        // The quit button is hidden unless the app config enables a shutdown button.
        if (!AppConfig.ShowShutdownButton)
        {
            _quitButton.gameObject.SetActive(false);
        }
        _accountLabel = GameUtility.FindChild(transform, "Account_Label").GetComponent<UILabel>();
        _calculatorButton = GetWidget("Calculator_Button");
        if (_calculatorButton != null)
        {
            _calculatorButton.OnMouseClick = OnCalculatorButtonClick;
        }
        _buttonsBg = GameUtility.FindChild(transform, "Buttons_Container").GetComponent<UISprite>();
        _aboutButton = GetWidget("About_Button");
        if (_aboutButton != null)
        {
            _aboutButton.OnMouseClick = OnAboutButtonClick;
        }
        _faqButton = GetWidget("Faq_Button");
        if (_faqButton != null)
        {
            _faqButton.OnMouseClick = OnFaqButtonClick;
        }
        _chineseButton = GetWidget("Chinese_Button");
        if (_chineseButton != null)
        {
            _chineseButton.OnMouseClick = OnChineseButtonClick;
            // Each language mark sits under its button and starts hidden; SetCurrentLanguage and
            // the click handlers turn on the right one.
            _chineseMark = GameUtility.FindChild(_chineseButton.transform, "Chinese_Mark");
            _chineseMark.SetActive(false);
        }
        _englishButton = GetWidget("English_Button");
        if (_englishButton != null)
        {
            _englishButton.OnMouseClick = OnEnglishButtonClick;
            _englishMark = GameUtility.FindChild(_englishButton.transform, "English_Mark");
            _englishMark.SetActive(false);
        }
        _fullScreenButton = GetWidget("Full_Toggle");
        if (_fullScreenButton != null)
        {
            _fullScreenButton.OnMouseClick = OnFullScreenClick;
            // On mobile the whole row holding the toggle is hidden, and the button background is
            // shortened to a height of 244 to close the gap.
            if (Application.isMobilePlatform)
            {
                _fullScreenButton.transform.parent.gameObject.SetActive(false);
                _buttonsBg.height = 244;
            }
        }
        // The tweens are read from the toggle here, whatever the platform; Start and
        // SwitchFullScreen play them.
        _colorTween = _fullScreenButton.GetComponent<TweenColor>();
        _posTween = _fullScreenButton.GetComponentInChildren<TweenPosition>();
        _exitButton = GetWidget("Exit_Button");
        if (_exitButton != null)
        {
            _exitButton.OnMouseClick = OnExitButtonClick;
        }
    }

    void Update()
    {
        // Escape works like the toggle button: each press flips between full screen and windowed.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (Screen.fullScreen)
            {
                SwitchFullScreen(false);
            }
            else
            {
                SwitchFullScreen(true);
            }
        }
    }

    //back to home
    private void OnBackButtonClick(WindowWidget eventObj)
    {
        Singleton<WindowManager>.Instance.CloseWindow(WindowID.WindowID_More);
    }

    private void OnQuitButtonClick(WindowWidget eventObj)
    {
        Application.Quit();
    }

    /// <summary>
    /// to calculator 
    /// </summary>
    /// <param name="eventObj"></param>
    void OnCalculatorButtonClick(WindowWidget eventObj)
    {
        SwitchWindow(WindowID.WindowID_Calculator);
    }

    /// <summary>
    /// to about 
    /// </summary>
    /// <param name="eventObj"></param>
    void OnAboutButtonClick(WindowWidget eventObj)
    {
        SwitchWindow(WindowID.WindowID_About);
    }

    void OnFaqButtonClick(WindowWidget eventObj)
    {
        SwitchWindow(WindowID.WindowID_Faq);
    }

    /// <summary>
    /// Creates the target window first, then closes this one. The calculator, about and FAQ windows
    /// return by recreating this window the same way.
    /// </summary>
    static private void SwitchWindow(WindowID id)
    {
        Singleton<WindowManager>.Instance.CreatWindow(id);
        Singleton<WindowManager>.Instance.CloseWindow(WindowID.WindowID_More);
    }

    void OnChineseButtonClick(WindowWidget eventObj)
    {
        // Does nothing if Chinese is already active, so no resync or loading popup starts.
        if (LeanLocalization.CurrentLanguage.Equals(Language.Chinese.ToString()))
            return;
        _englishMark.SetActive(false);
        _chineseMark.SetActive(true);
        SetLanguage("Chinese");
    }

    void OnEnglishButtonClick(WindowWidget eventObj)
    {
        // Does nothing if English is already active; otherwise the marks swap before the switch.
        if (LeanLocalization.CurrentLanguage.Equals(Language.English.ToString()))
            return;
        _englishMark.SetActive(true);
        _chineseMark.SetActive(false);
        SetLanguage("English");
    }

    /// <summary>
    /// Sets the localization, records the choice through LoginInfo and shows a loading popup. That
    /// popup stays up until the model sync callback has refreshed the home window and closed it.
    /// </summary>
    static private void SetLanguage(string language)
    {
        Global.LeanLocalization.SetCurrentLanguage(language);
        LoginInfo.RecordLanguage();
        PopupsManager.ShowLoading();
        ModelManager.OnSync(() =>
        {
            WindowHome.Instance.RefreshWindowHome();
            PopupsManager.Close();
        });
    }

    void OnFullScreenClick(WindowWidget go)
    {
        if (Screen.fullScreen)
        {
            SwitchFullScreen(false);
        }
        else
        {
            SwitchFullScreen(true);
        }
    }

    /// <summary>
    /// v true means full screen. The resolution is set first, then the toggle's tweens play toward
    /// the matching pose.
    /// </summary>
    void SwitchFullScreen(bool v)
    {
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

    void OnExitButtonClick(WindowWidget eventObj)
    {
        // Asks for confirmation. Only the confirm callback logs out, and the logout event then
        // closes this window through OnCloseWindow.
        PopupsManager.ShowConfirm(Configuration.Prompts[PromptID.ReminderLogout], Configuration.Prompts[PromptID.Logout],
            Configuration.Prompts[PromptID.Cancel], () =>
            {
                ModelManager.OnLogout();
            });
    }

    void SureAction()
    {
        ModelManager.OnLogout();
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
