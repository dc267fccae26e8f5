/*
 * Viewer window for the panorama in Global.CurrentPanorama. It has a back button and a collapsible
 * tool box of share, QR, product-list and VR buttons. Start caches the panorama, wires the
 * widgets, hides buttons that cannot apply and sizes the tool-box background to the visible rows.
 * Back closes this window, reopens LastWindowID, closes the panorama and clears
 * Global.CurrentPanorama. VR hides this window and hands it to the VR window as its return target.
 */
using System;
using System.Collections.Generic;
using com.sytelor;
using UIFrameWork;
using UnityEngine;

public class WindowPanorama : BaseWindow
{

	/// <summary>
	/// Set in InitWindowOnAwake; PanoramaItem reads it after hiding the list window to set
	/// LastWindowID.
	/// </summary>
	public static WindowPanorama Instance;
	
	/// <summary>
	/// Window reopened by the back button. Whoever opens this viewer must assign it, since nothing
	/// in this class does.
	/// </summary>
	public WindowID			LastWindowID;
	
	/// <summary>
	/// Copy of Global.CurrentPanorama taken in Start. Back clears the global but still closes this
	/// reference.
	/// </summary>
	private PanoramaItemModel		_panorama;
	
	private WindowWidget	_backButton;
	
	private TweenPosition	_toolPosTween;

	private TweenAlpha		_toolAlphTween;
	
	private UISprite		_bgBorderSprite;
	
	private UISprite		_bgSprite;
	
	private UIGrid			_buttonsGrid;
	
	private WindowWidget	_listButton;

	private WindowWidget	_weChatSessionButton;
	
	private WindowWidget	_weChatTimelineButton;
	
	private WindowWidget	_qqButton;
	
	private WindowWidget	_qrButton;
	
	private WindowWidget	_vrButton;
	
	private WindowWidget	_moreTogggle;
	
	private UISprite		_moreSprite;
	
	private GameObject		_list;
	
	private GameObject		_save;
	
	/// <summary>
	/// Whether the tool box is expanded; it starts false, so the first More tap plays the tweens
	/// forward.
	/// </summary>
	private bool			_isShowTool;
	
	protected override void SetWindowID ()
	{
		ID			=	WindowID.WindowID_Panorama;
	}

	protected override void InitWindowOnAwake ()
	{
		base.InitWindowOnAwake ();
		Instance	=	this;
		Type		=	WindowType.Normal;
	}
	
	// Use this for initialization
	void Start () 
	{
		// Subscribed here and removed in OnDestroy.
		ModelManager.onLogoutEvent		+=	OnCloseWindow;
		_panorama							=	Global.CurrentPanorama;
		InitWidgets ();
	}
	#region  init
	private void InitWidgets ()
	{
		_backButton							= 	GetWidget ("Back_Button");
		if(_backButton != null)
		{
			_backButton.OnMouseClick		=	OnBackButtonClick;
		}
		
		// Both tweens sit on the same Toolbox_Container child and are always played together.
		_toolPosTween						=	GameUtility.FindChild (transform, "Toolbox_Container").GetComponent <TweenPosition>();
		_toolAlphTween						=	GameUtility.FindChild (transform, "Toolbox_Container").GetComponent <TweenAlpha>();
		_bgBorderSprite						=	GameUtility.FindChild (transform, "UpBorder_Sprite").GetComponent <UISprite>();
		_bgSprite							=	GameUtility.FindChild (transform, "UpBg_Sprite").GetComponent <UISprite>();
		_buttonsGrid						=	GameUtility.FindChild (transform, "Buttons_Grid").GetComponent <UIGrid>();
		
		_listButton							= 	GetWidget ("List_Button");
		if(_listButton != null)
		{
			_listButton.OnMouseClick		=	OnListButtonClick;
		}
		
		_weChatSessionButton				= 	GetWidget ("WeChatSession_Button");
		if(_weChatSessionButton != null)
		{
			_weChatSessionButton.OnMouseClick	=	OnWeChatSessionButtonClick;
		}
		
		_weChatTimelineButton				= 	GetWidget ("WeChatTimeline_Button");
		if(_weChatTimelineButton != null)
		{
			_weChatTimelineButton.OnMouseClick	=	OnWeChatTimelineButtonClick;
		}
		
		_qqButton							= 	GetWidget ("QQ_Button");
		if(_qqButton != null)
		{
			_qqButton.OnMouseClick			=	OnQQButtonClick;
		}
		
		_qrButton							= 	GetWidget ("QR_Button");
		if(_qrButton != null)
		{
			_qrButton.OnMouseClick			=	OnQRButtonClick;
		}
		
		_vrButton							= 	GetWidget ("VR_Button");
		if(_vrButton != null)
		{
			_vrButton.OnMouseClick			=	OnVRButtonClick;
		}
		
		// Must run after the share, VR and list widgets are fetched, because it deactivates them
		// directly.
		HideUselessButtons ();

		_moreTogggle						= 	GetWidget ("More_Toggle");
		if(_moreTogggle != null)
		{
			_moreTogggle.OnMouseClick		=	OnMoreToggleClick;
		}
		
		_moreSprite							=	_moreTogggle.GetComponent <UISprite>();
		
		_list								=	GameUtility.FindChild (transform, "List");
		
		_save								=	GameUtility.FindChild (transform, "SaveQR");
		
	}
	
	private void HideUselessButtons ()
	{
		_panorama.GetProductList ((List<GoodsCommonItemModel> products)=> 
		                      {
									// Only hides the list button when the callback runs; a late
									// callback happens after the height below is worked out, so
									// it takes the button's cell off that height; below, the
									// height is worked out anew after an early one.
									if(null == products || products.Count < 1)
									{
										_listButton.gameObject.SetActive (false);
										_bgBorderSprite.height				-=	(int)_buttonsGrid.cellHeight;
										_bgSprite.height					=	_bgBorderSprite.height;
										_buttonsGrid.repositionNow			=	true;
									}
		                      });
		// On mobile, the share buttons stay and VR is hidden only when the panorama lacks VR
		// support. Elsewhere all three share buttons and VR are hidden.
		if(Application.isMobilePlatform)
		{
			if(!Global.CurrentPanorama.IsSupportVR ())
				_vrButton.gameObject.SetActive (false);
		}
		else
		{
			_weChatSessionButton.gameObject.SetActive (false);
			
			_weChatTimelineButton.gameObject.SetActive (false);
			
			_qqButton.gameObject.SetActive (false);
			
			_vrButton.gameObject.SetActive (false);
			
		}
		
		List<GameObject>		buttons						=	new List<GameObject>();
		
		// activeSelf is read, so buttons hidden just above are excluded. The list button still
		// counts if the product callback has not yet run.
		for (int i = 0, max = _buttonsGrid.transform.childCount; i < max; i++) 
		{
			GameObject 			pObject						=	_buttonsGrid.transform.GetChild (i).gameObject;
			if(pObject.activeSelf)
				buttons.Add (pObject);
		}
		// Height = cellHeight × active buttons; for example, cellHeight 80 with 5 active buttons
		// gives 400, and the inner background copies it.
		_bgBorderSprite.height							=	(int)_buttonsGrid.cellHeight * buttons.Count;
		
		_bgSprite.height								=	_bgBorderSprite.height;
		
		_buttonsGrid.repositionNow						=	true;
	}
	#endregion

	#region  events
	
	private void OnBackButtonClick (WindowWidget eventObj)
	{
		WindowManager.Instance.CloseWindow (ID);
		WindowManager.Instance.CreatWindow (LastWindowID);
		
		// close the current panorama
		_panorama.Close ();
		// The panorama is closed and the global cleared only after the previous window has been
		// recreated.
		Global.CurrentPanorama							=	null;
	}
	
	private void OnListButtonClick (WindowWidget eventObj)
	{
		// Only activates the List child; nothing in this class deactivates it.
		_list.SetActive (true);
	}
	
	
	private void OnWeChatSessionButtonClick (WindowWidget eventObj)
	{
		_panorama.ShareToWeChat ();
	}
	
	private void OnWeChatTimelineButtonClick (WindowWidget eventObj)
	{
		_panorama.ShareToWeChatMoment ();
	}
	
	private void OnQQButtonClick (WindowWidget eventObj)
	{
		_panorama.ShareToQQ ();
	}
	
	private void OnQRButtonClick (WindowWidget eventObj)
	{
		// Only activates the SaveQR child; nothing in this class deactivates it.
		_save.SetActive (true);
	}
	
	private void OnVRButtonClick (WindowWidget eventObj)
	{
		// The VR window is created only after this window has finished hiding, and WindowVR gets
		// this instance as its return target.
		WindowManager.Instance.HideWindow (ID, ()=> 
		                               {
											WindowManager.Instance.CreatWindow (WindowID.WindowID_VR);
											WindowVR.Instance.LastWindow					=	this;
		                               });
	}
	
	private void OnMoreToggleClick (WindowWidget eventObj)
	{
		// _isShowTool flips on every tap, so taps alternate between expanding and collapsing the
		// tool box.
		if (_isShowTool)
		{
			_toolPosTween.PlayReverse ();
			_toolAlphTween.PlayReverse ();
			_moreSprite.spriteName				=	"Icon_More";
			_isShowTool							=	false;
		}
		else
		{
			_toolPosTween.PlayForward ();
			_toolAlphTween.PlayForward ();
			_moreSprite.spriteName				=	"Icon_X";
			_isShowTool							=	true;
		}
	}
	#endregion


	/// <summary>
	/// Logout handler registered in Start.
	/// </summary>
	private void OnCloseWindow ()
	{
		WindowManager.Instance.CloseWindow (ID);
		
	}

	private void OnDestroy ()
	{
		ModelManager.onLogoutEvent		-=	OnCloseWindow;
	}
}
