/*
 * Shows a store's logo, name, address, QR code and description, with buttons to return home, open
 * the store website and call the store. Start wires the widgets, then fills them from Global.Store
 * if it is already set. Otherwise it requests the store info and, on success, caches the result in
 * Global.Store before filling. InitStore keeps the model in _store, which the mall and dial
 * handlers use later. The logo and QR code show Global.Thumbnail until their asynchronous loads
 * return.
 */
using UnityEngine;
using UIFrameWork;
using com.sytelor;
public class WindowMerchant : BaseWindow
{
    /// <summary>
    /// Set only by InitStore. It stays null until store info is available, yet the mall and dial
    /// handlers read it.
    /// </summary>
    private StoreInfoResponseModel _store;
    private WindowWidget _backButton;
    private WindowWidget _mallButton;
    private WindowWidget _dialButton;
    private UITexture _logoTexture;
    private UITexture _mQRTexture;
    private UILabel _stroeNameLabel;
    private UILabel _storeAdressLabel;
    private UILabel _summaryLabel;

    protected override void SetWindowID()
    {
        ID = WindowID.WindowID_Merchant;
    }
    protected override void InitWindowOnAwake()
    {
        base.InitWindowOnAwake();
        Type = WindowType.Normal;
    }

    private void InitWidgets()
    {
        _logoTexture = GameUtility.FindChild(transform, "Logo_Texture").GetComponent<UITexture>();
        _stroeNameLabel = GameUtility.FindChild(transform, "StroeName_Label").GetComponent<UILabel>();
        _storeAdressLabel = GameUtility.FindChild(transform, "Address_Label").GetComponent<UILabel>();
        _mQRTexture = GameUtility.FindChild(transform, "QR_Texture").GetComponent<UITexture>();
        _summaryLabel = GameUtility.FindChild(transform, "Summary_Label").GetComponent<UILabel>();
        _backButton = GetWidget("Back_Button");
        if (_backButton != null)
        {
            _backButton.OnMouseClick = OnBackButtonClick;
        }
        _mallButton = GetWidget("Mall_Button");
        if (_mallButton != null)
        {
            _mallButton.OnMouseClick = OnMallButtonClick;
        }
        _dialButton = GetWidget("Dial_Button");
        if (_dialButton != null)
        {
            _dialButton.OnMouseClick = OnDialButtonClick;
        }
    }

    void Start()
    {
        // OnDestroy removes this logout handler.
        ModelManager.onLogoutEvent += OnCloseWindow;
        InitWidgets();
        if (Global.Store != null)
        {
            InitStore(Global.Store);
        }
        else
        {
            // The callback receives a pair. A Key of true means success, with the model in Value.
            // On failure, a non-null Value has its errmsg shown as a toast; a null Value shows
            // nothing.
            ModelInfo.GetStoreInfo((storeKV =>
            {
                if (storeKV.Key == true)
                {
                    Global.Store = storeKV.Value;
                    InitStore(storeKV.Value);
                }
                else
                {
                    if (storeKV.Value != null)
                        PopupsManager.ShowToastShortTime(storeKV.Value.errmsg);
                }
            }));
        }
    }

    private void InitStore(StoreInfoResponseModel store)
    {
        _store = store;

        // Shows the shared thumbnail as a placeholder until GetLogo returns. A null texture from
        // GetLogo keeps the placeholder.
        _logoTexture.mainTexture = Global.Thumbnail;
        if (_logoTexture != null)
        {
            _store.GetLogo((tex =>
            {
                if (tex != null)
                {
                    _logoTexture.mainTexture = tex;
                }
            }));
        }

        if (_stroeNameLabel != null)
        {
            // The name is wrapped in NGUI [b] tags so the label renders it bold.
            _stroeNameLabel.text = "[b]" + _store.name + "[/b]";
        }

        if (_storeAdressLabel != null)
        {
            _storeAdressLabel.text = _store.address;
        }

        // The mall button shows only when website_url has text. For example, a null or "" URL
        // hides it, and any other value shows it again.
        if (string.IsNullOrEmpty(store.website_url))
        {
            _mallButton.gameObject.SetActive(false);
        }
        else
        {
            _mallButton.gameObject.SetActive(true);
        }

        // The QR area also starts with the placeholder thumbnail.
        _mQRTexture.mainTexture = Global.Thumbnail;
        if (_mQRTexture != null)
        {
            _store.GetQRCode((QR =>
            {
                if (QR != null)
                {
                    // A returned texture of exactly 8 by 8 is rejected: an error is logged and the
                    // placeholder stays.
                    if (QR.width == 8 && QR.height == 8)
                    {
                        Debug.LogError("图片已损坏");
                        return;
                    }
                    _mQRTexture.mainTexture = QR;
                }
                else
                {
                    Debug.Log("二维码为空");
                }
            }));
        }

        if (_summaryLabel != null)
        {
            _summaryLabel.text = _store.description;
        }
    }

    private void OnBackButtonClick(WindowWidget eventObj)
    {
        // Closes only this window, then opens home.
        WindowManager.Instance.CloseWindow(ID);
        WindowManager.Instance.CreatWindow(WindowID.WindowID_Home);
    }

    private void OnMallButtonClick(WindowWidget eventObj)
    {
        _store.OpenWebsite();
    }

    private void OnDialButtonClick(WindowWidget eventObj)
    {
        // A null or empty contact shows a prompt instead of placing a call.
        if (string.IsNullOrEmpty(_store.contact))
        {
            PopupsManager.ShowToastShortTime(Configuration.Prompts[PromptID.EmptyMerchantContact]);
        }
        else
        {
            _store.CallPhone();
            // On phones the call confirmation is found by name under the UI root and widened to
            // 500; this relies on CallPhone having already created that box.
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                GameObject go = GameUtility.FindChild(Global.UIRoot, "ConfirmWithoutTitle");
			    go.GetComponent<MessageBox>()._SetBackgroundWidth = 500;
            }
        }
    }

    /// <summary>
    /// 最外层关闭窗口接口
    /// </summary>
    private void OnCloseWindow()
    {
        // On logout only this window is closed.
        WindowManager.Instance.CloseWindow(ID);
    }

    private void OnDestroy()
    {
        ModelManager.onLogoutEvent -= OnCloseWindow;
    }
}
