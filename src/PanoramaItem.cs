/*
 * Drives one entry in the panorama list. Assigning Panorama fills in the thumbnail, name, creation
 * time and download overlays. A tap does one of three things: it leaves delete mode, opens a
 * downloaded panorama, or starts a download. Selection is shared through WindowPanoramas.Instance,
 * where CurPanorama and CurPanoramaToggle record the tapped item, and one item clears another's
 * border only through that singleton. The download callback only stores _progress; Update copies
 * it into the slider each frame and hides the overlay once it equals exactly 1.
 */
using System.Collections.Generic;
using com.sytelor;
using UIFrameWork;
using UnityEngine;

public class PanoramaItem : MonoBehaviour
{
	
	/// <summary>
	/// Model shown by this item; set only through Panorama, which redraws every label and overlay
	/// from it.
	/// </summary>
	private PanoramaItemModel		_panorama;

	/// <summary>
	/// Selection flag behind Value; SwitchToggle keeps the border sprite's visibility in step with
	/// it.
	/// </summary>
	private bool				_mValue;

	[SerializeField]
	private UITexture			_panoramaTexture;

	[SerializeField]
	private GameObject			_deleteButton;

	[SerializeField]
	private GameObject			_downloadButton;

	[SerializeField]
	private UISlider			_loadingSlider;

	[SerializeField]
	private GameObject			_forground;

	[SerializeField]
	private UILabel				_panoramaLabel;

	[SerializeField]
	private UILabel				_dataLabel;

	[SerializeField]
	private UISprite			_border;

	/// <summary>
	/// Last fraction reported by the download callback, polled by Update rather than applied inside
	/// the callback.
	/// </summary>
	private float				_progress;
	
	/// <summary>
	/// True from the start of a download in OnItemClick until Update sees _progress reach 1; it
	/// gates the slider refresh.
	/// </summary>
	private bool				_isLoading;
	private string 				_deletePrompt;
	private string				_yes;
	private string				_no;
	
	public PanoramaItemModel Panorama
	{
		get
		{
			return _panorama;
		}
		set
		{
			_panorama	=	value;
			// The field is stored first because SetPanorama reads _panorama for everything it
			// draws.
			SetPanorama ();
		}
	}

	public bool Value
	{
		get
		{
			return _mValue;
		}
		set
		{
			_mValue =	value;
			
			// Other items clear this one by setting Value false; the setter changes only the
			// border, never WindowPanoramas state.
			SwitchToggle (value);
		}
	}
	// Use this for initialization
	void Start () 
	{
		// Handlers are attached in Start, so a Panorama assigned before the first frame still gets
		// them afterwards.
		UIEventListener.Get (_deleteButton).onClick = OnDeleteButtonClick;
		UIEventListener.Get (gameObject).onClick = OnItemClick;
	}
	
	#region init
	
	private void SetPanorama ()
	{
		// A downloaded panorama hides the download button and foreground. Otherwise both stay
		// shown until OnItemClick starts a download.
		if (_panorama.IsDownloaded ())
		{
			_downloadButton.SetActive (false);

			_forground.SetActive (false);
		}
		else
		{
			_downloadButton.SetActive (true);
			
			_forground.SetActive (true);
		}
		// The thumbnail arrives through a callback, so the texture may change after SetPanorama
		// has returned.
		_panorama.GetThumbnail ((Texture2D thumnail)=> 
		                    {
								_panoramaTexture.mainTexture				=	thumnail;
		                    });
		_panoramaLabel.text = 	_panorama.name;
		_dataLabel.text		=	_panorama.GetCreationTime ();

		_deleteButton.SetActive (WindowPanoramas.Instance.isDeleteStatus);
		
		// The panorama may be the window's current one while the recorded toggle is off. In that
		// case this item's flag and border are cleared too, without touching the singleton.
		if(WindowPanoramas.Instance.CurPanorama == _panorama && WindowPanoramas.Instance.CurPanoramaToggle != null &&
			!WindowPanoramas.Instance.CurPanoramaToggle.Value)
		{
			_mValue	=	false;
			SwitchToggle (false);
		}
	}
	#endregion
	
	#region  events
	
	private void OnDeleteButtonClick (GameObject go)
	{
		// Clicks reported with touch ID -2 are dropped before the confirm popup opens.
		if(UICamera.currentTouchID == -2)
			return;
		// Deletion runs only after confirmation, and the cancel action is null. On success the
		// whole list is rebuilt via InitPanoramas(true); on failure only the server message is
		// logged.
		PopupsManager.ShowConfirm (Configuration.Prompts[PromptID.ReminderPanoramaDelete], 
		                           Configuration.Prompts[PromptID.Yes],
		                           Configuration.Prompts[PromptID.No], 
		                           ()=>
		                      {
									ModelInfo.OnPanoramaDeleted (_panorama.id, (KeyValuePair<bool, PanoramaDeleteResponseModel> deleteKV) => 
		                                         {
													if(deleteKV.Key)
													{
														WindowPanoramas.Instance.InitPanoramas (true);
													}
													else
													{
														Debug.Log (deleteKV.Value.errmsg);
													}
		                                         });
		                      }, null);
	}
	
	private void Update ()
	{
		if(_isLoading)
		{
			_loadingSlider.value			=	_progress;
			// Completion is recognised only when exactly 1 has been reported; until then the
			// slider keeps tracking _progress each frame.
			if(_progress == 1)
			{
				_loadingSlider.gameObject.SetActive (false);
				_forground.SetActive (false);
				_isLoading						=	false;
			}
		}
	}
	
	private void OnItemClick (GameObject go)
	{
		if(UICamera.currentTouchID == -2)
			return;
		// The tapped panorama becomes current before any branch runs, including the branch that
		// only leaves delete mode.
		WindowPanoramas.Instance.CurPanorama				=	_panorama;
		// While delete buttons show, a tap only turns them off on every item in PanoramaItems and
		// hides the cancel button. It neither opens nor downloads.
		if (_deleteButton.activeSelf) 
		{
			foreach (var item in WindowPanoramas.Instance.PanoramaItems)
				item.SwitchDeleteButton (false);
			WindowPanoramas.Instance.SwitchCancelDeleteButton (false);
		}
		else if (_panorama.IsDownloaded ())
		{
			// Single selection: the previous item's Value is cleared before this item is recorded
			// and highlighted.
			if (WindowPanoramas.Instance.CurPanoramaToggle != null &&
				WindowPanoramas.Instance.CurPanoramaToggle != this)
			{
				WindowPanoramas.Instance.CurPanoramaToggle.Value	=	false;
			}
			WindowPanoramas.Instance.CurPanoramaToggle			=	this;

			_mValue												=	true;
			SwitchToggle (true);
			
			// Only at progress 1 is the panorama published in Global.CurrentPanorama, which
			// WindowPanorama reads in its Start. The viewer is then created and this list hidden,
			// and the list is recorded as the viewer's return target once the hide completes.
			_panorama.Open ((float progress)=> 
			                {
								if(progress == 1)
								{
									Global.CurrentPanorama					=	_panorama;
									WindowManager.Instance.CreatWindow (WindowID.WindowID_Panorama);
									WindowManager.Instance.HideWindow (WindowID.WindowID_Panoramas, ()=> 
									                               {
																		WindowPanorama.Instance.LastWindowID		=	WindowID.WindowID_Panoramas;
									                               });
								}
			                });
			
		}
		else
		{
			// For a panorama not yet downloaded, the download button is swapped for the slider and
			// Update polls _progress; the foreground stays until Update sees 1.
			_downloadButton.SetActive (false);
			_loadingSlider.gameObject.SetActive (true);
			_isLoading				=	true;
			_panorama.Download ((float f)=> 
			                {
				               _progress = f;
			                });
			        
		}
		
	}
	#endregion

	private void SwitchToggle (bool isActive)
	{
		if (isActive)
		{
			_border.gameObject.SetActive (true);
		}
		else
		{
			_border.gameObject.SetActive (false);
		}
	}
	
	/// <summary>
	/// Called on every item in the list when a tap ends delete mode.
	/// </summary>
	public void SwitchDeleteButton (bool active)
	{
		_deleteButton.SetActive (active);
	}
}
