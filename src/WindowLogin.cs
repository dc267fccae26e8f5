/*
 * Login screen: Start fills the inputs from the saved login, Update adds Tab and Enter handling,
 * and the login button sends the account and password through ModelManager.OnLogin. A successful
 * login then fetches the store through ModelInfo.GetStoreInfo, keeps it in Global.Store and opens
 * either the ad window, when the store has a poster, or the home window after unloading the
 * background scene. Any failure closes the loading popup and shows the server's error message or a
 * default prompt.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UIFrameWork;
using com.sytelor;

public class WindowLogin : BaseWindow {
    [SerializeField]
    private Transform _loginTrans; // 登录区域

    [SerializeField]
    private UIInput _accountInput; // 账号输入框

    [SerializeField]
    private UIInput _passwordInput; // 密码输入框

    private WindowWidget _loginButton;  // 登录按钮

    private WindowWidget _freeTrialButton; // 立即试用按钮

    private WindowWidget _mallButton; // 模块商城按钮

    private WindowWidget _consultButton; // 咨询电话按钮

    [SerializeField]
    private UIToggle _rememberToggle; // 记住密码开关

    protected override void SetWindowID() {
        ID = WindowID.WindowID_Login;
    }

    protected override void InitWindowOnAwake() {
        base.InitWindowOnAwake();
    }

    void Start() {
        ModelManager.onLogoutEvent += OnCloseWindow;
        InitializeButtons();
        InitializeLoginInfo();
    }

    void InitializeLoginInfo() {
        // LoginInfo.Read is called on each access; the password and remember toggle are filled
        // only when KeepPassword is set.
        if(LoginInfo.Read() != null) {
            _accountInput.value = LoginInfo.Read().Account;
            if(LoginInfo.Read().KeepPassword) {
                _passwordInput.value = LoginInfo.Read().Password;
                _rememberToggle.value = true;
            }
        }
    }

    void Update() {
        // 按Tab切换输入框
        if(Input.GetKeyDown(KeyCode.Tab)) {
            // Tab swaps focus between the two inputs; with neither focused it returns, so an Enter
            // pressed in the same frame is ignored.
            if(_accountInput.isSelected) {
                _passwordInput.isSelected = true;
            } else if(_passwordInput.isSelected) {
                _accountInput.isSelected = true;
            } else {
                return;
            }
        }

        // 按回车登录
        if(Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Return)) {
            // Enter with neither input focused only focuses the account field; otherwise it logs
            // in once both fields are filled.
            if(!_accountInput.isSelected && !_passwordInput.isSelected) {
                _accountInput.isSelected = true;
                return;
            }
            if(!string.IsNullOrEmpty(_accountInput.value) && !string.IsNullOrEmpty(_passwordInput.value)) {
                OnLoginButtonClick(_loginButton);
            }
        }
    }

    // 初始化按钮
    void InitializeButtons() {
        _loginButton = GetWidget("Login_Button");
        if(_loginButton != null) {
            _loginButton.OnMouseClick = OnLoginButtonClick;
        }
        _mallButton = GetWidget("Mall_Button");
        if(_mallButton != null) {
            _mallButton.OnMouseClick = OnMallButtonClick;
        }
        _consultButton = GetWidget("Consult_Button");
        if(_consultButton != null) {
            _consultButton.OnMouseClick = OnConsultButtonClick;
        }
    }

    // 点击登录
    void OnLoginButtonClick(WindowWidget eventObj) {
        // Empty fields stop the request before the loading popup opens.
        if(string.IsNullOrEmpty(_accountInput.value) || string.IsNullOrEmpty(_passwordInput.value)) {
            PopupsManager.ShowAlert(Configuration.Prompts[PromptID.LoginInfoMissing], "知道了", null);
            return;
        }

        PopupsManager.ShowLoading();
        // The remember toggle is sent with the credentials; the callback's Key reports success and
        // its Value carries errmsg on failure.
        ModelManager.OnLogin(_accountInput.value, _passwordInput.value, _rememberToggle.value, tokenKV => {
            if(tokenKV.Key) {
                ModelInfo.GetStoreInfo(storeKV => {
                    if(storeKV.Key) {
                        Global.Store = storeKV.Value;
                        if(storeKV.Value.HasPoster()) {
                            // On this path the loading popup is not closed here.
                            WindowManager.Instance.CreatWindow(WindowID.WindowID_Ad);
                        } else {
                            PopupsManager.Close();
                            // The coroutine also requests the home window and closes this window
                            // once the unload finishes.
                            CoroutineManager.Excute(UnLoadBackScene());
                            WindowManager.Instance.CreatWindow(WindowID.WindowID_Home);
                        }
                    } else {
                        PopupsManager.Close();
						if(!string.IsNullOrEmpty(storeKV.Value.errmsg)) {
							PopupsManager.ShowAlert(storeKV.Value.errmsg, "知道了", null);
                        } else {
                            PopupsManager.ShowAlert(Configuration.Prompts[PromptID.FailureLogin], "知道了", null);
                        }
                    }
                }, false);
            } else {
                PopupsManager.Close();
				if(!string.IsNullOrEmpty(tokenKV.Value.errmsg)) {
					PopupsManager.ShowAlert(tokenKV.Value.errmsg, "知道了", null);
                } else {
                    PopupsManager.ShowAlert(Configuration.Prompts[PromptID.FailureLogin], "知道了", null);
                }
            }
        });
    }

    IEnumerator UnLoadBackScene() {
        WindowManager.Instance.CreatWindow(WindowID.WindowID_Home);
        // Unloads the scene at build index 3 and waits for it; the login window closes only when
        // the operation reports done.
        var asyncOperation = SceneManager.UnloadSceneAsync(3);
        yield return asyncOperation;
        if(asyncOperation.isDone) {
            WindowManager.Instance.CloseWindow(WindowID.WindowID_Login);
        }
    }


    // 点击模块商城
    void OnMallButtonClick(WindowWidget eventObj) {
        NativeManager.OpenURL("http://mall.example/");
    }

    // 点击电话咨询
    void OnConsultButtonClick(WindowWidget eventObj) {
        NativeManager.CallPhone("0000-00000000");
        // On Android and iPhone the ConfirmWithoutTitle message box under the UI root gets a
        // background width of 500.
        if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
            GameUtility.FindChild(Global.UIRoot, "ConfirmWithoutTitle").GetComponent<MessageBox>()._SetBackgroundWidth = 500;
        }
    }

    // 关闭登录界面
    void OnCloseWindow() {
        WindowManager.Instance.CloseWindow(ID);
    }

    void OnDestroy() {
        ModelManager.onLogoutEvent -= OnCloseWindow;
    }
}
