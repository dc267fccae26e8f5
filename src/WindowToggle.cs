/*
 * Tab-style toggle that colours its background, icon and label with active or inactive palettes.
 * Tapping an inactive toggle calls OnMouseClick and then makes it active. Tapping an active one
 * does nothing, and only setting Value to false from outside deactivates it.
 */
using UnityEngine;
using UIFrameWork;

public class WindowToggle : MonoBehaviour
{
	#region  variables
	
	public onMouseClick			OnMouseClick;
	
	[SerializeField]
	private Color32				_iconActiveColor;
	
	[SerializeField]
	
	private Color32				_iconInactiveColor;
	
	[SerializeField]
	private Color32				_wordsActiveColor;
	
	[SerializeField]
	
	private Color32				_wordsInactiveColor;
	
	[SerializeField]
	private Color32				_bgActiveColor;
	
	[SerializeField]
	
	private Color32				_bgInactiveColor;
	
	private UISprite			_bg;
	
	private UISprite			_icon;
	
	private UILabel				_words;
	
	/// <summary>
	/// Applied in Start; only true triggers recolouring, so an inactive start keeps the prefab's
	/// own colours.
	/// </summary>
	public bool					StartingState;
	
	private bool				_value;
	
	private WindowID			_windowID;
	
	#endregion

	#region  properties
	
	public bool Value
	{
		get
		{
			return _value;
		}
		set
		{
			_value				=	value;
			// Setting true only stores the flag; active colours are applied only by Start or
			// OnClick.
			if (!_value) 
			{
				InactiveAction ();
			}
		}
	}
	
	public WindowID WindowID
	{
		get
		{
			return _windowID;
		}
		set
		{
			_windowID			=	value;
		}
	}
	
	#endregion
	
	#region  init
	
	/// <summary>
	/// Widgets are cached in Awake so Value can be set false before Start runs.
	/// </summary>
	void Awake ()
	{
		InitWidgets ();
	}
	
	void Start ()
	{
		_value					=	StartingState;
		if(StartingState)
			ActiveAction ();
	}
	
	private void InitWidgets ()
	{
		_bg						=	GetComponent<UISprite>();
		_icon					=	GameUtility.FindChild (transform, "Icon_Sprite").GetComponent <UISprite>();
		_words					=	GetComponentInChildren<UILabel> ();
	}
	#endregion
	
	#region  events
	
	/// <summary>
	/// Reached as a UI event message by method name, not through UIEventListener.
	/// </summary>
	private void OnClick ()
	{
		if(UICamera.currentTouchID == -2)
			return;
		// Without a listener the toggle never activates; the listener runs before the colours
		// change.
		if (!_value && OnMouseClick != null) 
		{
			OnMouseClick (this);
			ActiveAction ();
			_value			=	true;
		}
	}
	
	#endregion

	#region  private methods
	
	private void ActiveAction ()
	{
		_bg.color			=	_bgActiveColor;
		_icon.color			=	_iconActiveColor;
		_words.color		=	_wordsActiveColor;
	}
	
	private void InactiveAction ()
	{
		_bg.color			=	_bgInactiveColor;
		_icon.color			=	_iconInactiveColor;
		_words.color		=	_wordsInactiveColor;
	}
	#endregion
	
	#region  define

	public delegate void onMouseClick (WindowToggle eventObj);
	#endregion
}
