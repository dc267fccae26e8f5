/*
 * Shows a share sheet that slides in, lets the user turn on HD or detail mode, and sends the
 * preview image to the album, a WeChat session, the WeChat timeline or QQ. The HD and detail
 * toggles exclude each other: turning one on turns the other off, and both can be off. A target
 * button stores _shareTo and slides the sheet out. After 0.3 seconds Share passes the target and
 * both flags to WindowSchemePreview.Instance.CatchPicture, which closes this window through its
 * callback. Off mobile, the three social buttons are hidden and the grid is laid out again.
 */
using UnityEngine;
using UIFrameWork;
using com.sytelor;

public class WindowShare : BaseWindow
{
    private TweenPosition _shareTween;              
    private WindowWidget _HDToggle;
    private TweenColor _HDColorTween;
    private TweenPosition _HDPosTween;
    private WindowWidget _detailToggle;
    private TweenColor _detailColorTween;
    private TweenPosition _detailPosTween;
    private UIGrid _buttonsGrid;
    private WindowWidget _weChatTimelineButton;     // 微信朋友圈
    private WindowWidget _weChatSessionButton;      // 微信好友
    private WindowWidget _QQButton;                 // qq
    private WindowWidget _albumButton;              // 相册
    private WindowWidget _cancelButton;             // 取消
    /// <summary>
    /// At most one of _isHD and _isDetail is true at a time. Both start false, matching the tweens'
    /// starting state.
    /// </summary>
    private bool _isHD;
    private bool _isDetail;
    /// <summary>
    /// Written by each target button and read later by Share, after the delay.
    /// </summary>
    private ShareType _shareTo;

    protected override void SetWindowID()
    {
        ID = WindowID.WindowID_Share;
    }
    protected override void InitWindowOnAwake()
    {

        base.InitWindowOnAwake();
        Type = WindowType.Normal;
    }

    void Start()
    {
        ModelManager.onLogoutEvent += OnCloseWindow;
        _shareTween = GameUtility.FindChild(transform, "SharePage").GetComponent<TweenPosition>();
        _HDToggle = GetWidget("HighDefinition_Toggle");                                                     // （主菜单方案，顶部按钮菜单-高清）
        _HDColorTween = _HDToggle.GetComponent<TweenColor>();
        _HDPosTween = _HDToggle.GetComponentInChildren<TweenPosition>();
        if (_HDToggle != null)
        {
            _HDToggle.OnMouseClick = OnHDToggleClick;
        }
        _detailToggle = GetWidget("Detail_Toggle");                                                         //  (主菜单方案，顶部按钮菜单-明细)
        _detailColorTween = _detailToggle.GetComponent<TweenColor>();
        _detailPosTween = _detailToggle.GetComponentInChildren<TweenPosition>();
        _detailToggle.OnMouseClick = OnDetailToggleClick;                                                   // 主菜单方案，顶部按钮菜单-明细点击方法
        _buttonsGrid = GameUtility.FindChild(transform, "Buttons_Grid").GetComponent<UIGrid>();
        _albumButton = GetWidget("Album_Button");
        if (_albumButton != null)
        {
            _albumButton.OnMouseClick = OnAlbumButtonClick;
        }
        _weChatSessionButton = GetWidget("WeChatSession_Button");
        if (_weChatSessionButton != null)
        {
            _weChatSessionButton.OnMouseClick = OnWeChatSessionButtonClick;
        }
        _weChatTimelineButton = GetWidget("WeChatTimeline_Button");
        if (_weChatTimelineButton != null)
        {
            _weChatTimelineButton.OnMouseClick = OnWeChatTimelineButtonClick;
        }
        _QQButton = GetWidget("QQ_Button");
        if (_QQButton != null)
        {
            _QQButton.OnMouseClick = OnQQButtonClick;
        }
        // This has to come after the social buttons are fetched, because HideMobileShare uses all
        // three of them.
        if (!Application.isMobilePlatform)
        {
            HideMobileShare();
        }
        _cancelButton = GetWidget("Cancel_Button");
        if (_cancelButton != null)
        {
            _cancelButton.OnMouseClick = OnCancelButtonClick;
        }
        // Slides the sheet in. The cancel and target buttons reverse this same tween.
        if (_shareTween != null)
        {
            _shareTween.PlayForward();
        }
    }

    /// <summary>
    /// 最外层关闭窗口接口
    /// </summary>
    private void OnCloseWindow()
    {
        WindowManager.Instance.CloseWindow(ID);
    }

    private void OnDestroy()
    {
        ModelManager.onLogoutEvent -= OnCloseWindow;
    }

    private void HideMobileShare()
    {
        _weChatTimelineButton.gameObject.SetActive(false);
        _weChatSessionButton.gameObject.SetActive(false);
        _QQButton.gameObject.SetActive(false);
        // Asks the grid to lay out its remaining buttons again so the hidden ones leave no gaps.
        _buttonsGrid.repositionNow = true;
    }

    /// <summary>
    /// Example: with detail on, clicking HD reverses the detail tweens and clears _isDetail, then
    /// plays the HD tweens forward and sets _isHD. Clicking HD again only turns HD off.
    /// </summary>
    private void OnHDToggleClick(WindowWidget eventObj)
    {
        if (_isHD)
        {
            _HDColorTween.PlayReverse();
            _HDPosTween.PlayReverse();
            _isHD = false;
        }
        else
        {
            if (_isDetail)
            {
                _detailColorTween.PlayReverse();
                _detailPosTween.PlayReverse();
                _isDetail = false;
            }
            _HDColorTween.PlayForward();
            _HDPosTween.PlayForward();
            _isHD = true;
        }
    }

    private void OnDetailToggleClick(WindowWidget eventObj)
    {
        if (_isDetail)
        {
            _detailColorTween.PlayReverse();
            _detailPosTween.PlayReverse();
            _isDetail = false;
        }
        else
        {
            if (_isHD)
            {
                _HDColorTween.PlayReverse();
                _HDPosTween.PlayReverse();
                _isHD = false;
            }
            _detailColorTween.PlayForward();
            _detailPosTween.PlayForward();
            _isDetail = true;
        }
    }

    private void OnAlbumButtonClick(WindowWidget eventObj)
    {
        _shareTo = ShareType.ToAlbum;
        _shareTween.PlayReverse();
        // Share is delayed by 0.3 seconds, the same delay the cancel button uses before closing.
        // Invoke finds Share by its name string, so renaming that method breaks all four target
        // buttons.
        Invoke("Share", 0.3f);
    }

    private void OnWeChatSessionButtonClick(WindowWidget eventObj)
    {
        _shareTo = ShareType.ToWeChatFriend;
        _shareTween.PlayReverse();
        Invoke("Share", 0.3f);
    }

    private void OnWeChatTimelineButtonClick(WindowWidget eventObj)
    {
        _shareTo = ShareType.ToWeChatMoment;
        _shareTween.PlayReverse();
        Invoke("Share", 0.3f);
    }

    private void OnQQButtonClick(WindowWidget eventObj)
    {
        _shareTo = ShareType.ToQQ;
        _shareTween.PlayReverse();
        Invoke("Share", 0.3f);
    }

    private void Share()
    {
        // Requires a live preview window, since Instance is read without a check. CloseWindow is
        // passed as the callback that closes this sheet.
        WindowSchemePreview.Instance.CatchPicture(_shareTo, _isDetail, _isHD, CloseWindow);
    }

    private void OnCancelButtonClick(WindowWidget eventObj)
    {
        _shareTween.PlayReverse();
        // Slides the sheet out and closes the window after the same 0.3 second delay.
        WindowManager.Instance.CloseWindow(WindowID.WindowID_Share, 0.3f);
    }

    private void CloseWindow()
    {
        WindowManager.Instance.CloseWindow(WindowID.WindowID_Share);
    }

}
