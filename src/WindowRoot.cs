/*
 * Boots the UI on a root object that persists across scenes. It stores the root, sets the
 * localization language, and then either logs in with saved credentials or loads the login scene.
 * Auto login chains ModelManager.OnLogin into ModelInfo.GetStoreInfo. On success it opens the ad
 * window when the store has a poster, or the home window otherwise; any failure clears
 * Global.AutoLogin and falls back to LoadLogin. Logout also goes to LoadLogin, after resetting
 * Global.
 */
using com.sytelor;
using UIFrameWork;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Lean; 

/// <summary>
/// 界面根节点脚本.
/// </summary> 
public class WindowRoot : MonoBehaviour
{
    /// <summary>
    /// 脚本初始.
    /// </summary>
    void Start()
    {
        // Kept across scene loads so the logout subscription and Global.UIRoot stay valid while
        // the login scene is added.
        DontDestroyOnLoad(this);
        Global.UIRoot = transform;
        ModelManager.onLogoutEvent += GotoLogin;
        //获取当前语言
        SetCurrentLanguage();
        if (LoginInfo.CanAutoLogin())
        {
            Global.AutoLogin = true;
            AutoLogin();
        }
        else
        {
            CoroutineManager.Excute(LoadLogin());
            if (Global.Splash != null)
                Global.DestorySplash();
        }
    }

    /// <summary>
    /// 设置当前语言
    /// </summary>
    private void SetCurrentLanguage()
    {
        // Only "en" and "zh" set and record a language; any other code leaves the localization
        // unchanged.
        switch (Lean.LeanLocalization.CurrentLanguage)
        {
            case "en":
                Global.LeanLocalization.SetCurrentLanguage("English");
                LoginInfo.RecordLanguage();
                break;
            case "zh":
                Global.LeanLocalization.SetCurrentLanguage("Chinese");
                LoginInfo.RecordLanguage();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 自动登录.
    /// </summary>
    void AutoLogin()
    {
        // The saved account, password and keep-password flag are read from LoginInfo for the login
        // request.
        ModelManager.OnLogin(LoginInfo.Read().Account, LoginInfo.Read().Password, LoginInfo.Read().KeepPassword, tokenKV =>
        {
            if (tokenKV.Key)
            {
                ModelInfo.GetStoreInfo(storeKV =>
                {
                    if (storeKV.Key)
                    {
                        Global.Store = storeKV.Value;
                        // The splash is destroyed here only on the home path; on the poster path
                        // this callback leaves it in place.
                        if (storeKV.Value.HasPoster())
                        {
                            WindowManager.Instance.CreatWindow(WindowID.WindowID_Ad);
                        }
                        else
                        {
                            WindowManager.Instance.CreatWindow(WindowID.WindowID_Home);
                            Global.DestorySplash();
                        }
                    }
                    else
                    {
                        // A failed store request shows errmsg only when a response object exists;
                        // either way the login screen is loaded in place of the splash.
                        if (storeKV.Value != null)
                        {
                            PopupsManager.ShowToastShortTime(storeKV.Value.errmsg);
                        }
                        Global.AutoLogin = false;
                        CoroutineManager.Excute(LoadLogin());
                    }
                }, false);
            } else
            {
                // Server message takes priority; a generic failure prompt is used when it is
                // empty. The login screen is loaded in place of the splash.
                if (!string.IsNullOrEmpty(tokenKV.Value.errmsg))
                {
                    PopupsManager.ShowAlert(tokenKV.Value.errmsg, "知道了", null);
                } else
                {
                    PopupsManager.ShowAlert(Configuration.Prompts[PromptID.FailureLogin], "知道了", null);
                }
                Global.AutoLogin = false;
                CoroutineManager.Excute(LoadLogin());
            }
        });
    }

    /// <summary>
    /// 更新界面去登录.
    /// </summary>
    void GotoLogin()
    {
        // Global state is reset before the login scene loads, and the splash is removed if it is
        // still present.
        Global.Reset();
        CoroutineManager.Excute(LoadLogin());
        if (Global.Splash != null)
            Global.DestorySplash();
    }

    IEnumerator LoadLogin()
    {
        //加载一个场景
        AsyncOperation sceneAsync = SceneManager.LoadSceneAsync(3, LoadSceneMode.Additive);
        // Waits for the additive load of build index 3 to finish. The login window is created only
        // once the load is done, and then the splash is removed if present.
        yield return sceneAsync;

        if (sceneAsync.isDone)
        {
            WindowManager.Instance.CreatWindow(WindowID.WindowID_Login);
            if (Global.Splash != null)
                Global.DestorySplash();
        } 
    }
}
