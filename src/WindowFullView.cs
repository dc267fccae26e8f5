/*
 * Shows the current product's original image by tweening the texture widget from its current size
 * to the image size, capped at 1080 pixels per side. Start subscribes to logout, finds the
 * widgets, sizes the texture from WindowProduct's image when one exists, then requests the
 * original with a loading popup. Success plays the tweens, and failure shows the serialized
 * thumbnail with a toast. Both outcomes enable the two close buttons.
 */
using com.sytelor;
using System;
using UIFrameWork;
using UnityEngine;

public class WindowFullView : BaseWindow
{
    private WindowWidget _windowButton;
    private WindowWidget _textureButton;
    private UITexture _texture;
    private TweenHeight _heightTween;
    private TweenWidth _widthTween;
    private Texture2D _image;
    [SerializeField]
    private Texture2D _thumbnail;
    private CloneTexture _cloneTexture;
    protected override void SetWindowID()
    {
        ID = WindowID.WindowID_FullView;
    }

    protected override void InitWindowOnAwake()
    {
        base.InitWindowOnAwake();
        Type = WindowType.Normal;
    }
    // Use this for initialization
    private void Start()
    {
        ModelManager.onLogoutEvent += OnCloseWindow;
        InitWidgets();
        // Sizing from the preview image first means the tween later starts from that size.
        if (WindowProduct.Instance.Image != null)
        {
            _image = WindowProduct.Instance.Image;
            GameUtility.AdjustImageSize(512, _image, _texture);
        }
        ShowOriginalTexture();
    }
    /// <summary>
    /// 初始化控件
    /// </summary>
    private void InitWidgets()
    {
        _windowButton = GetWidget("Window_Button");
        if (_windowButton != null)
        {
            _windowButton.OnMouseClick = OnWindowButtonClick;
            // Both buttons start disabled and are enabled only when loading ends, so the window
            // cannot be closed while the image is still loading.
            _windowButton.enabled = false;
        }
        _textureButton = GetWidget("Full_Texture");
        if (_textureButton != null)
        {
            _textureButton.OnMouseClick = OnTextureButtonClick;
            _textureButton.enabled = false;
        }
        _texture = _textureButton.GetComponent<UITexture>();
        _cloneTexture = _texture.GetComponent<CloneTexture>();
        _cloneTexture.enabled = false;
        _widthTween = _texture.GetComponent<TweenWidth>();
        _heightTween = _texture.GetComponent<TweenHeight>();
    }

    public void ShowOriginalTexture()
    {
        // The tweens start from the widget's present size, so this must run after any sizing done
        // in Start.
        _widthTween.from = _texture.width;
        _heightTween.from = _texture.height;
        if (WindowProduct.Instance.Product != null)
        {
            LoadOriginalImage(WindowProduct.Instance.Product);
        }
    }

    private void LoadOriginalImage(GoodsCommonItemModel good = null)
    {
        if (good == null)
        {
            return;
        }
        PopupsManager.ShowLoading();
        good.GetOriginalImage(original =>
        {
            if (original == null)
            {
                FailGetImage();
                return;
            }
            // An 8×8 texture counts as a failed load, the same as null.
            if (original.width == 8 && original.height == 8)
            {
                FailGetImage();
                return;
            }
            AdjutTextureSize(original);
            _texture.mainTexture = original;
        });
    }
    /// <summary>
    /// Shows the fallback thumbnail, closes the loading popup, shows the failure toast and enables
    /// closing.
    /// </summary>
    private void FailGetImage()
    {
        _texture.mainTexture = _thumbnail;
        PopupsManager.Close();
        PopupsManager.ShowToastShortTime(Configuration.Prompts[PromptID.FailureGetResources]);
        _windowButton.enabled = true;
        _textureButton.enabled = true;
    }

    private void AdjutTextureSize(Texture2D image)
    {
        // Images within 1080 on both sides keep their own size. Otherwise the longer side becomes
        // 1080 and the other side scales with integer division. For example, 2160×1440 becomes
        // 1080×720 and 1000×3000 becomes 360×1080. Squares larger than 1080 become 1080×1080.
        if (image.width <= 1080 && image.height <= 1080)
        {
            _heightTween.to = image.height;
            _widthTween.to = image.width;
        }
        else if (image.width > image.height)
        {
            _widthTween.to = 1080;
            _heightTween.to = image.height * 1080 / image.width;
        }
        else if (image.height > image.width)
        {
            _heightTween.to = 1080;
            _widthTween.to = image.width * 1080 / image.height;
        }
        else
        {
            _widthTween.to = 1080;
            _heightTween.to = 1080;
        }
        PopupsManager.Close();
        _widthTween.PlayForward();
        _heightTween.PlayForward();
        // After the tweens start, the widget keeps its aspect ratio based on width, and
        // CloneTexture is turned on.
        _texture.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
        _cloneTexture.enabled = true;
        _windowButton.enabled = true;
        _textureButton.enabled = true;
    }

    private void OnWindowButtonClick(WindowWidget eventObj)
    {
        OnCloseWindow();
    }

    private void OnTextureButtonClick(WindowWidget eventObj)
    {
        OnCloseWindow();
    }

    private void OnCloseWindow()
    {
        WindowManager.Instance.CloseWindow(ID);
    }

    void OnDestroy()
    {
        ModelManager.onLogoutEvent -= OnCloseWindow;
    }
}
