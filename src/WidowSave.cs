/*
 * Runs the save dialog for the current room. The select panel offers a 720 panorama or a teletext
 * scheme preview, and the panorama path moves through name entry or a quota reminder, then a
 * progress panel, then a share panel. Panels are swapped by toggling the serialized containers,
 * and the background click handler is detached during modal steps and restored when returning to
 * selection. CreatPanorama stores the finished PanoramaItemModel in _panorama, which the check and
 * share buttons then use. Most exits close the window and call WindowMain.CancelSave; logout
 * closes it, and that subscription is removed on destroy.
 */
using UnityEngine;
using UIFrameWork;
using com.sytelor;

public class WidowSave : BaseWindow 
{
	#region 变量

	[SerializeField]
	private GameObject _saveContainer;
	[SerializeField]
	private GameObject _selectContainer;
	[SerializeField]
	private GameObject _creatContainer;
	[SerializeField]
	private GameObject _reminderContainer;
	[SerializeField]
	private GameObject _creatingContainer;
	[SerializeField]
	private GameObject _shareContainer;

	private WindowWidget _backgroundButton;
	
	private UITexture _captureTexture;
	private WindowWidget _saveCloseButton;

	private WindowWidget _720Button;
	private WindowWidget _teletextButton;
	
	private UIInput _nameInput;
	private WindowWidget _cancelButton;
	private WindowWidget _sureButton;

	private WindowWidget _reminderCancelButton;
	private WindowWidget _reminderSureButton;

	private UISprite _progressSprite;

	private UILabel _shareTitleLabel;
	private WindowWidget _shareCloseButton;
	private WindowWidget _checkButton;
	private UITexture _QRTexture;
	private UIGrid _buttonsGrid;
	private WindowWidget _weChatSessionButton;
	private WindowWidget _weChatTimelineButton;
	private WindowWidget _QQButton;
	private WindowWidget _albumButton;	
	private WindowWidget _browserButton;

	/// <summary>
	/// Null until generation succeeds.
	/// </summary>
	private PanoramaItemModel _panorama;

	#endregion

	#region 公有函数

	protected override void SetWindowID()
	{
		ID = WindowID.WindowID_Save;
	}
	
	protected override void InitWindowOnAwake()
	{
		Type = WindowType.Normal;
	}

	void Start()
	{
		ModelManager.onLogoutEvent += OnCloseWindow;
		InitWidgets();
		// Prefills the name field with a default title when one is returned; an empty result
		// leaves the input unchanged.
		ModelManager.GetDefaultPanoramaTitle((string str) => {
			if (!string.IsNullOrEmpty(str)) {
				_nameInput.value = str;
			}
		});
	}

	private void InitWidgets()
	{
		_backgroundButton = GetWidget("Background");
		if (_backgroundButton != null) {
			_backgroundButton.OnMouseClick = OnBackgroundButtonClick;
		}

		_captureTexture = GameUtility.FindChild(transform, "Capture_Texture").GetComponent<UITexture>();

		_saveCloseButton = GetWidget("SaveClose_Button");
		if (_saveCloseButton != null) {
			_saveCloseButton.OnMouseClick = OnSaveCloseButtonClick;
		}

		_720Button = GetWidget("720_Button");
		if (_720Button != null) {
			_720Button.OnMouseClick = On720ButtonClick;
		}
		_teletextButton = GetWidget("Teletext_Button");
		if (_teletextButton != null) {
			_teletextButton.OnMouseClick = OnTeletextButtonClick;
		}

		// Looked up under the create container, so that container must be assigned before Start
		// runs.
		_nameInput = GameUtility.FindChild(_creatContainer.transform, "Name_Input").GetComponent<UIInput>();

		_cancelButton = GetWidget("Cancel_Button");
		if (_cancelButton != null) {
			_cancelButton.OnMouseClick = OnCancelButtonClick;
		}
		_sureButton = GetWidget("Sure_Button");
		if (_sureButton != null) {
			_sureButton.OnMouseClick = OnSureButtonClick;
		}

		_reminderCancelButton = GetWidget("ReminderCancel_Button");
		if (_reminderCancelButton != null) {
			_reminderCancelButton.OnMouseClick = OnReminderCancelButtonClick;
		}
		_reminderSureButton = GetWidget("ReminderSure_Button");
		if (_reminderSureButton != null) {
			_reminderSureButton.OnMouseClick = OnReminderSureButtonClick;
		}

		_progressSprite = GameUtility.FindChild(_creatingContainer.transform, "Progress_Sprite").GetComponent<UISprite>();

		_shareTitleLabel = GameUtility.FindChild(_shareContainer.transform, "ShareTitle_Label").GetComponent<UILabel>();

		_shareCloseButton = GetWidget("ShareClose_Button");
		if (_shareCloseButton != null) {
			_shareCloseButton.OnMouseClick = OnShareCloseButtonClick;
		}
		_checkButton = GetWidget("Check_Button");
		if (_checkButton != null) {
			_checkButton.OnMouseClick = OnCheckButtonClick;
		}
		_QRTexture = GameUtility.FindChild(_shareContainer.transform, "QR_Texture").GetComponent<UITexture>();
		_buttonsGrid = GameUtility.FindChild(_shareContainer.transform, "Buttons_Grid").GetComponent<UIGrid>();
		_weChatSessionButton = GetWidget("WeChatSession_Button");
		if (_weChatSessionButton != null) {
			_weChatSessionButton.OnMouseClick = OnWeChatSessionButtonClick;
		}
		_weChatTimelineButton = GetWidget("WeChatTimeline_Button");
		if (_weChatTimelineButton != null) {
			_weChatTimelineButton.OnMouseClick = OnWeChatTimelineButtonClick;
		}
		_QQButton = GetWidget("QQ_Button");
		if (_QQButton != null) {
			_QQButton.OnMouseClick = OnQQButtonClick;
		}
		_albumButton = GetWidget("Album_Button");
		if (_albumButton != null) {
			_albumButton.OnMouseClick = OnAlbumButtonClick;
		}
		_browserButton = GetWidget("Browser_Button");
		if (_browserButton != null) {
			_browserButton.OnMouseClick = OnBrowserButtonClick;
		}

		// Mobile hides the browser button and uses 150-wide cells; other platforms hide the QQ and
		// both WeChat buttons, keep album and browser, and use 250-wide cells; repositionNow lays
		// the grid out again.
		if (Application.isMobilePlatform) {
			_browserButton.gameObject.SetActive(false);
			_buttonsGrid.cellWidth = 150;
			_buttonsGrid.repositionNow = true;
		} else {
			_QQButton.gameObject.SetActive(false);
			_weChatSessionButton.gameObject.SetActive(false);
			_weChatTimelineButton.gameObject.SetActive(false);
			_buttonsGrid.cellWidth = 250;
			_buttonsGrid.repositionNow = true;
		}
	}
	
	private void OnSaveCloseButtonClick(UIFrameWork.WindowWidget eventObj)
	{
		Singleton<WindowManager>.Instance.CloseWindow(ID, null);
		WindowMain.Instance.CancelSave();
	}
	
	/// <summary>
	/// Background, save-close, cancel-action and share-close all close the window and cancel the
	/// save the same way.
	/// </summary>
	private void OnBackgroundButtonClick(UIFrameWork.WindowWidget eventObj)
	{
		Singleton<WindowManager>.Instance.CloseWindow(ID, null);
		WindowMain.Instance.CancelSave();
	}

	private void On720ButtonClick(UIFrameWork.WindowWidget eventObj)
	{
		// The answer arrives by callback. Trial accounts skip naming because CreatPanorama gives
		// them a fixed title. A refused full account gets a confirm dialog whose Set choice leads
		// to the panorama list via OnCheckButtonClick.
		ModelManager.IsAllowCreatePanorama((bool allow) => {
			if (allow) {//允许保存
				if (Global.IsTryoutAccount) {//体验帐号
					_selectContainer.SetActive(false);
					_creatingContainer.SetActive(true);
					CreatPanorama();
				} else {
					_selectContainer.SetActive(false);
					_creatContainer.SetActive(true);
					// Cleared while the name panel is showing; OnCancelButtonClick restores it.
					_backgroundButton.OnMouseClick = null;
				}
			} else {//不允许保存
				if (Global.IsTryoutAccount) {
					_selectContainer.SetActive(false);
					_reminderContainer.SetActive(true);
					_backgroundButton.OnMouseClick = null;
				} else {
					PopupsManager.ShowConfirm(Configuration.Prompts[PromptID.ReminderPanoramaPosFull], Configuration.Prompts[PromptID.Set], Configuration.Prompts[PromptID.Cancel],
					                          () => { SureAction(); },
					                          () => { CancelAction(); });
				}
			}
		});
	}

	private void CancelAction()
	{
		Singleton<WindowManager>.Instance.CloseWindow(ID, null);
		WindowMain.Instance.CancelSave();
	}
	
	private void SureAction()
	{
		// Reached only from the quota confirm for a non-trial account, so this opens the panorama
		// list, and _panorama is not read on that branch.
		OnCheckButtonClick(_checkButton);
	}

	private void OnTeletextButtonClick(UIFrameWork.WindowWidget eventObj)
	{
		//开启“图文方案”窗口
		Singleton<WindowManager>.Instance.CreatWindow(WindowID.WindowID_SchemePreview);
		// Unlike the other exits, this one does not call CancelSave.
		Singleton<WindowManager>.Instance.CloseWindow(ID, null);
	}
	
	private void OnCancelButtonClick(UIFrameWork.WindowWidget eventObj)
	{
		_creatContainer.SetActive(false);
		_selectContainer.SetActive(true);
		_backgroundButton.OnMouseClick = OnBackgroundButtonClick;
	}
	
	private void OnSureButtonClick(UIFrameWork.WindowWidget eventObj)
	{
		// An empty name shows a toast and keeps the name panel open.
		if (string.IsNullOrEmpty(_nameInput.value)) {
			PopupsManager.ShowToastShortTime(Configuration.Prompts[PromptID.EmptyPanoramaName]);
			return;
		}
		
		_creatContainer.SetActive(false);
		_creatingContainer.SetActive(true);
		CreatPanorama();
	}

	private void OnReminderCancelButtonClick(UIFrameWork.WindowWidget eventObj)
	{
		_reminderContainer.SetActive(false);
		_selectContainer.SetActive(true);
		// Restores the background click handler that was cleared when the reminder panel opened.
		_backgroundButton.OnMouseClick = OnBackgroundButtonClick;
	}

	private void OnReminderSureButtonClick(UIFrameWork.WindowWidget eventObj)
	{
		// Only trial accounts reach this, from the quota reminder, and generation still proceeds
		// with the fixed title.
		_reminderContainer.SetActive(false);
		_creatingContainer.SetActive(true);
		CreatPanorama();
	}

	private void CreatPanorama()
	{
		// Trial accounts get the fixed VRPanorama prompt as the title; others use the typed name.
		string panoName;
		if (Global.IsTryoutAccount) {
			panoName = Configuration.Prompts[PromptID.VRPanorama];
		} else {
			panoName = _nameInput.value;
		}
		
		// The three callbacks handle the capture preview, progress for the fill sprite, and the
		// finished panorama, which is null on failure.
		ModelManager.OnGeneratePanorama(panoName, (Texture2D capture) => {
			if (capture == null) {
				Debug.LogError (" Failed to get picture");
				return;
			}
			
			_captureTexture.mainTexture = capture;
		}, (float progress) => {
			_progressSprite.fillAmount = progress;
			// Full progress removes the capture preview object.
			if (progress == 1 && _captureTexture != null) {
				GameUtility.SaveDestory(_captureTexture.gameObject);
			}
		}, (PanoramaItemModel panorama) => {
			// A null panorama means generation failed, and the dialog closes as if cancelled.
			if (panorama != null) {
				if (Global.IsTryoutAccount) {
					_shareTitleLabel.text = Configuration.Prompts[PromptID.PanoramaCompleted];//"全景合成完成！"
				}

				_saveContainer.SetActive(false);
				_shareContainer.SetActive(true);
				// The QR code loads asynchronously and replaces the texture only when it is
				// non-null.
				panorama.GetQRCode((Texture2D tex) => {
					if (tex != null) {
						_QRTexture.mainTexture = tex;
					}
				});

				// Set after the share panel is shown; the share and check handlers read it, so
				// they depend on generation having finished.
				_panorama = panorama;
			} else {
				Singleton<WindowManager>.Instance.CloseWindow(ID, null);
				WindowMain.Instance.CancelSave();
			}
		});
	}

	private void OnShareCloseButtonClick(UIFrameWork.WindowWidget eventObj)
	{
		Singleton<WindowManager>.Instance.CloseWindow(ID, null);
		WindowMain.Instance.CancelSave();
	}
	
	private void OnCheckButtonClick(UIFrameWork.WindowWidget eventObj)
	{
		// Both branches hide the main window and the room root and close this dialog; only the
		// trial branch waits for the panorama to load first.
		if (Global.IsTryoutAccount) {//播放此全景图
			// Once opening reports completion (progress equals 1), the room is hidden and the main
			// window is swapped for the panorama viewer, with return set to main.
			_panorama.Open((float progress) => {
				if (progress == 1) {
					Singleton<WindowManager>.Instance.CreatWindow(WindowID.WindowID_Panorama);
					Global.CurrentPanorama = _panorama;
					WindowMain.Instance.CancelSave();
					AppConfig.RoomRoot.gameObject.SetActive(false);
					Singleton<WindowManager>.Instance.HideWindow(WindowID.WindowID_Main, () => {
						WindowPanorama.Instance.LastWindowID = WindowID.WindowID_Main;
					});
					Singleton<WindowManager>.Instance.CloseWindow(ID, null);
				}
			});
		} else {//跳转到全景列表
			//打开"全景图窗口"
			Singleton<WindowManager>.Instance.CreatWindow(WindowID.WindowID_Panoramas);
			WindowMain.Instance.CancelSave();
			Singleton<WindowManager>.Instance.HideWindow(WindowID.WindowID_Main, null);
			// Set right after the window is created, unlike the trial branch, which sets it in
			// HideWindow's callback.
			WindowPanoramas.Instance.LastWindowID = WindowID.WindowID_Main;
			AppConfig.RoomRoot.gameObject.SetActive(false);
			Singleton<WindowManager>.Instance.CloseWindow(ID, null);
		}
	}

	private void OnWeChatSessionButtonClick(UIFrameWork.WindowWidget eventObj)
	{
		_panorama.ShareToWeChat();
		// Each share button hands off to the panorama and then closes through the background
		// handler, which also calls CancelSave.
		OnBackgroundButtonClick(_backgroundButton);
	}
	
	private void OnWeChatTimelineButtonClick(UIFrameWork.WindowWidget eventObj)
	{
		_panorama.ShareToWeChatMoment();
		OnBackgroundButtonClick(_backgroundButton);
	}
	
	private void OnQQButtonClick(UIFrameWork.WindowWidget eventObj)
	{
		_panorama.ShareToQQ();
		OnBackgroundButtonClick(_backgroundButton);
	}
	
	private void OnAlbumButtonClick(UIFrameWork.WindowWidget eventObj)
	{
		// The album save waits for the QR code, but OnBackgroundButtonClick runs right after the
		// request rather than inside the callback.
		_panorama.GetQRCode((Texture2D tex) => {
			if (tex != null) {
				_panorama.ShareToAlbum(tex);
			}
		});
		OnBackgroundButtonClick(_backgroundButton);
	}
	
	private void OnBrowserButtonClick(UIFrameWork.WindowWidget eventObj)
	{
		_panorama.ShareToBrowser();
		OnBackgroundButtonClick(_backgroundButton);
	}

	private void OnCloseWindow()
	{
		// Logout closes the window without calling CancelSave.
		Singleton<WindowManager>.Instance.CloseWindow(ID, null);
	}

	void OnDestroy()
	{
		ModelManager.onLogoutEvent -= OnCloseWindow;
	}

	#endregion
}
