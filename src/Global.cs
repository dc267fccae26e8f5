/*
 * Static application state shared across scenes: the splash object, the UI root and three window
 * layers found beneath it, login and tutorial flags, the current store and panorama, a thumbnail
 * texture and the active language. Several properties look up their object on first read and cache
 * it. Reset restores the flags and data, and Refresh reloads the store asynchronously.
 */
using UnityEngine;
using com.sytelor;
using Lean;


/// <summary>
/// 全局变量
/// </summary>
public class Global
{
	public static GameObject Splash;				//闪屏
	public static Transform UIRoot;					//UI根节点

	private static Transform _fixedWindowRoot;
	private static Transform _normalWindowRoot;
	private static Transform _popUpWindowRoot;

	/// <summary>
	/// Looked up under UIRoot on first read, so UIRoot must already be set. Unity's overloaded null
	/// check treats a destroyed cached Transform as null, so it is found again. The two roots below
	/// behave the same way.
	/// </summary>
	public static Transform FixedWindowRoot		// 固定界面的根物体
	{
		get
		{
			if (_fixedWindowRoot == null)
			{
				_fixedWindowRoot = GameUtility.FindChild(UIRoot, "FixedWindowRoot").transform;
			}
			return _fixedWindowRoot;
		}
	}

	public static Transform NormalWindowRoot		// 普通界面的根物体
	{
		get
		{
			if (_normalWindowRoot == null)
			{
				_normalWindowRoot = GameUtility.FindChild(UIRoot, "NormalWindowRoot").transform;
			}
			return _normalWindowRoot;
		}
	}
	public static Transform PopUpWindowRoot		// 弹出界面的根物体
	{
		get
		{
			if (_popUpWindowRoot == null)
			{
				_popUpWindowRoot = GameUtility.FindChild(UIRoot, "PopUpWindowRoot").transform;
			}
			return _popUpWindowRoot;
		}
	}
	public static bool AutoLogin;						//自动登录
	public static bool IsShowTutorial = true;			//是否显示引导

	public static StoreInfoResponseModel Store;			//门店信息
	public static PanoramaItemModel CurrentPanorama;	//当前全景
    public static bool IsTryoutAccount;                 //是否为体验账号

	#region //贴图
	private static Texture2D _thumbnail;
	public static Texture2D Thumbnail 
	{
		get 
		{
			// Resources.Load returns null for a missing asset, so the load is retried on every
			// read until it succeeds.
			if (_thumbnail == null) _thumbnail =  Resources.Load<Texture2D>("Thumbnail");
			return _thumbnail;
		} 
	}
	#endregion


	#region //国际化
	private static LeanLocalization _leanLocalization;
	public static LeanLocalization LeanLocalization {
		get {
			// GameObject.Find matches only active objects named exactly LeanLocalization.
			if (_leanLocalization == null)
				_leanLocalization = GameObject.Find ("LeanLocalization").GetComponent<LeanLocalization>();
			return _leanLocalization;
		}
	}

	private static string _currentLanguge;
	//locaize的初始化
	public static string CurrentLanguage{
		get{
			// Both branches copy the component's value, so the result always equals
			// LeanLocalization.CurrentLanguage at the moment of the call.
			if (string.IsNullOrEmpty (_currentLanguge)) {
				_currentLanguge = LeanLocalization.CurrentLanguage;
			} else if(!_currentLanguge.Equals( LeanLocalization.CurrentLanguage)){
				_currentLanguge = LeanLocalization.CurrentLanguage;
			}
			return _currentLanguge;
		}
	}
	#endregion

	//Loading闪屏销毁
	public static void DestorySplash()
	{
		GameUtility.SaveDestory(Splash);
		Splash = null;
	}

	/// <summary>
	/// UIRoot, the cached window roots and Thumbnail are left as they are.
	/// </summary>
	public static void Reset()
	{
		Splash = null;
		AutoLogin = false;
		IsShowTutorial = true;

		Store = null;
		CurrentPanorama = null;
        IsTryoutAccount = false;
	}

	public static void Refresh()
	{
		// On success Store is replaced. On failure Store keeps its old value, and the server's
		// errmsg is shown when a response object exists.
		ModelInfo.GetStoreInfo(storeKV => {
			if(storeKV.Key)
			{
				Store = storeKV.Value;
			}
			else
			{
				if(storeKV.Value != null)
					PopupsManager.ShowToastShortTime(storeKV.Value.errmsg);
			}
        },false);
	}
}
