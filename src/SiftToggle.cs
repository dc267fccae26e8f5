/*
 * One filter button in the panorama list, configured as a room-type or style filter depending on
 * which property is assigned. Each setter renames the GameObject, caches its sprite and label, and
 * attaches the matching click handler. The window keeps one current toggle per kind in
 * WindowPanoramas.Instance. Clicking a different filter clears the old toggle's colours, records
 * this one, highlights it and reloads the panoramas. The reload gets a callback that shows the
 * SearchPanoramaNone prompt as a toast.
 */
using System;
using com.sytelor;
using UnityEngine;
using UIFrameWork;
using Lean;

public class SiftToggle : MonoBehaviour 
{
	#region vartiables
	private RoomTypeItemModel	_RoomType;
	
	private StyleTypeItemModel	_Style;
	
	/// <summary>
	/// Highlight flag; SwitchColor keeps the sprite and label colours in step with it.
	/// </summary>
	private bool				_mValue;
	
	private UISprite			_sIconSprite;

	private UILabel				_sNameLabel;
	
	/// <summary>
	/// Applied to both the icon sprite and the label while selected; _inActiveColor is used
	/// otherwise.
	/// </summary>
	private Color32				_activeColor		=	new Color32 (204, 33, 39, 255);

	private Color32				_inActiveColor		=	new Color32 (141, 145, 156, 255);
	
	#endregion
	#region properties
	
	public RoomTypeItemModel RoomType
	{
		get
		{
			return _RoomType;
		}
		set
		{
			_RoomType	=	value;
			SetRoomTypeButton ();
		}
	}
	
	public StyleTypeItemModel Style
	{
		get
		{
			return _Style;
		}
		set
		{
			_Style		=	value;
			SetStyleButton ();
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
			_mValue			=	value;
			SwitchColor (_mValue);
		}
	}
	#endregion
	#region private methods
	private void InitToggle ()
	{
		// Components are looked up only inside the setters. Value must therefore not be set before
		// RoomType or Style, or SwitchColor meets null references.
		_sIconSprite		=	GetComponent <UISprite> ();
		
		_sNameLabel			=	GetComponentInChildren <UILabel> ();
	}
	
	private void SwitchColor (bool active)
	{
		if (active) 
		{
			_sIconSprite.color		=	_activeColor;
			_sNameLabel.color		=	_activeColor;
		}
		else
		{
			_sIconSprite.color		=	_inActiveColor;
			_sNameLabel.color		=	_inActiveColor;
		}
	}
	#endregion

	#region  RoomTypeButton
	
	private void SetRoomTypeButton ()
	{
		name				=	_RoomType.code;

		InitToggle ();
		
		_sNameLabel.text 	=	_RoomType.name;
		UIEventListener.Get (gameObject).onClick = OnRoomTypeButtonClick;
	}
	
	private void OnRoomTypeButtonClick (GameObject eventObj)
	{
		if(UICamera.currentTouchID == -2)
			return;
		// Room toggles compare by model reference and style toggles by id. CurRoomToggle must
		// already be set, and clicking the current filter does nothing.
		if(WindowPanoramas.Instance.CurRoomToggle.RoomType != _RoomType)
		{
			WindowPanoramas.Instance.CurRoomToggle.Value	=	false;
			WindowPanoramas.Instance.CurRoomToggle			=	this;
			SwitchTrue ();			
		}
		
		
	}
	#endregion
	
	#region  StyleButton
	
	private void SetStyleButton ()
	{
		// For example, order 3 names the object "StyleButton3".
		name												=	"StyleButton" + _Style.order;
		
		InitToggle ();
		
		_sNameLabel.text									=	_Style.name;
		
		UIEventListener.Get (gameObject).onClick 			= 	OnStyleButtonClick;
	}
	
	private void OnStyleButtonClick (GameObject eventObj)
	{
		if(UICamera.currentTouchID == -2)
			return;
		if(WindowPanoramas.Instance.CurStyleToggle.Style.id != _Style.id)
		{
			WindowPanoramas.Instance.CurStyleToggle.Value		=	false;
			WindowPanoramas.Instance.CurStyleToggle				=	this;
			SwitchTrue ();			
		}
	}
	#endregion
	private void SwitchTrue ()
	{
		_mValue							=	true;
		SwitchColor (true);
		InsPanoramas ();
	}
	
	private void InsPanoramas (Action callback = null)
	{
		// Passes false to InitPanoramas, whereas deleting a panorama passes true.
		WindowPanoramas.Instance.InitPanoramas (false, ()=> 
		                               {
											NullAction ();
		                               });
	}
	
	private void NullAction ()
	{
		PopupsManager.ShowToastShortTime (Configuration.Prompts[PromptID.SearchPanoramaNone]);
	}
}
