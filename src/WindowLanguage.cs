/*
 * Language picker window with two buttons, each marked when its language is active. Start wires
 * the buttons and marks the current LeanLocalization language. Choosing the other language
 * switches localisation, records the choice and shows a loading popup while ModelManager.OnSync
 * runs; when the sync finishes, the home window is refreshed and the popup closed. On wide screens
 * the window also closes itself on logout.
 */
using System;
using Lean;
using com.sytelor;
using UIFrameWork;
using UnityEngine;

public class WindowLanguage : BaseWindow
{
	private WindowWidget _chineseButton;
	private WindowWidget _englishButton;

	private GameObject _chineseMark;
	private GameObject _englishMark;
	
	protected override void SetWindowID ()
	{
		ID			=	WindowID.WindowID_Language;
	}

	protected override void InitWindowOnAwake ()
	{
		base.InitWindowOnAwake ();
		Type		=	WindowType.Normal;
	}
	
	// Use this for initialization
	void Start () 
	{
		// The logout handler is added only on wide screens, but OnDestroy removes it
		// unconditionally; removing a handler that was never added has no effect on a C# event.
		if(ResolutionUtility.IsWideScreen)
			ModelManager.onLogoutEvent	+=	OnCloseWindow;
		InitWidgets ();
		SetCurrentLanguage ();
	}
	#region  init
	private void InitWidgets ()
	{
		_chineseButton					=	GetWidget ("Chinese_Button");
		if(_chineseButton != null)
		{
			_chineseButton.OnMouseClick	=	OnChineseButtonClick;
			_chineseMark				=	GameUtility.FindChild (_chineseButton.transform, "Chinese_Mark");
			// Both marks start hidden; SetCurrentLanguage then shows the one for the active
			// language.
			_chineseMark.SetActive (false);
		}
		
		_englishButton					=	GetWidget ("English_Button");
		if(_englishButton != null)
		{
			_englishButton.OnMouseClick	=	OnEnglishButtonClick;
			_englishMark				=	GameUtility.FindChild (_englishButton.transform, "English_Mark");
			_englishMark.SetActive (false);
		}
	}
	#endregion
	
	#region event
	private void OnChineseButtonClick (WindowWidget eventObj)
	{
		// Re-selecting the active language returns early, so no sync starts.
		if(LeanLocalization.CurrentLanguage.Equals(Language.Chinese.ToString()))
			return;
		_englishMark.SetActive (false);
		_chineseMark.SetActive (true);
		SetLanguage ("Chinese");
	}
	
	private void OnEnglishButtonClick (WindowWidget eventObj)
	{
		if(LeanLocalization.CurrentLanguage.Equals(Language.English.ToString()))
			return;
		_englishMark.SetActive (true);
		_chineseMark.SetActive (false);
		SetLanguage ("English");
	}
	
	/// <summary>
	/// Order matters: switch the language, record it, then sync. The loading popup stays until the
	/// sync callback closes it.
	/// </summary>
	private static void SetLanguage (string language)
	{
		Global.LeanLocalization.SetCurrentLanguage (language);
		LoginInfo.RecordLanguage ();
		PopupsManager.ShowLoading ();
		ModelManager.OnSync (()=>
		                     {
								WindowHome.Instance.RefreshWindowHome ();
								PopupsManager.Close ();
		                     });
	}
	
	private void SetCurrentLanguage ()
	{
		// Any language other than these two leaves both marks hidden.
		switch (LeanLocalization.CurrentLanguage) 
		{
			case "English":
				_englishMark.SetActive (true);
				break;
			case "Chinese":
				_chineseMark.SetActive (true);
				break;
		}
	}
	#endregion
	private void OnCloseWindow ()
	{
		WindowManager.Instance.CloseWindow (ID);
	}

	private void OnDestroy ()
	{
		ModelManager.onLogoutEvent	-=	OnCloseWindow;
	}
}
