/*
 * Runs the options window. Two sliders write straight to ShaderUtility's global light intensity
 * and reflection, and a reset button closes the window and resets the current room scene. Start
 * wires the widgets, seeds the sliders from the current shader values, and requests the
 * paving-area list. Only a non-empty list shows the hide-area section, creates one PaveAreaToggle
 * row per entry, and resizes the panel to fit. Closing goes through WindowMain, while logout
 * closes the window directly.
 */
using UnityEngine;
using System.Collections.Generic;
using UIFrameWork;
using com.sytelor;

public class WindowOptions : BaseWindow
{
	private UISprite _background;
	private UISprite _border;
	private UIWidget _topContainer;
	private UIWidget _brightContainer;
	private UIWidget _hideAreaContainer;
	private UIWidget _resetContainer;
	private UISlider _brightSlider;
	private UISlider _reflectSlider;
	private UIGrid _areaGrid;
	private PaveAreaToggle[] _paveAreaToggles;
	private UIFrameWork.WindowWidget _bgButton;
	private UIFrameWork.WindowWidget _closeButton;
	private UIFrameWork.WindowWidget _resetButton;

	protected override void SetWindowID()
	{
		ID = WindowID.WindowID_Options;
	}
	
	protected override void InitWindowOnAwake()
	{
		// Base setup runs before the window type is set.
		base.InitWindowOnAwake();
		Type = WindowType.Normal;
	}

	void Start()
	{
		ModelManager.onLogoutEvent += OnCloseWindow;
		InitOptionsWidgets();
		InitOptionsState();
	}

	private void InitOptionsWidgets()
	{
		_background = GameUtility.FindChild(transform, "Background").GetComponent<UISprite>();
		_border = GameUtility.FindChild(transform, "Border_Sprite").GetComponent<UISprite>();
		_topContainer = GameUtility.FindChild(transform, "Top_Container").GetComponent<UIWidget>();
		_brightContainer = GameUtility.FindChild(transform, "Bright_Container").GetComponent<UIWidget>();

		_hideAreaContainer = GameUtility.FindChild(transform, "HideArea_Container").GetComponent<UIWidget>();
		if (_hideAreaContainer != null) {
			_areaGrid = _hideAreaContainer.GetComponentInChildren<UIGrid>();
			// Hidden until a non-empty area list arrives.
			_hideAreaContainer.gameObject.SetActive(false);
		}

		_resetContainer = GameUtility.FindChild(transform, "Reset_Container").GetComponent<UIWidget>();

		_brightSlider = GameUtility.FindChild(_brightContainer.transform, "Bright_Slider").GetComponent<UISlider>();
		if (_brightSlider != null) {
			EventDelegate.Add(_brightSlider.onChange, AdjustBright);
		}
		_reflectSlider = GameUtility.FindChild(_brightContainer.transform, "Reflect_Slider").GetComponent<UISlider>();
		if (_reflectSlider) {
			EventDelegate.Add(_reflectSlider.onChange, AdjustReflect);
		}

		_bgButton = GetWidget("Bg_Button");
		if (_bgButton != null) {
			_bgButton.OnMouseClick = OnBgButtonClick;
		}

		_closeButton = GetWidget("Close_Button");
		if (_closeButton != null) {
			_closeButton.OnMouseClick = OnCloseButtonClick;
		}

		_resetButton = GetWidget("Reset_Button");
		if (_resetButton != null) {
			_resetButton.OnMouseClick = OnResetButtonClick;
		}
	}

	private void InitOptionsState()
	{
		_brightSlider.value = ShaderUtility.GlobalLightIntensity;
		_reflectSlider.value = ShaderUtility.GlobalReflection;
		PavingAreaUtility.GetAreaList((list) => {
			if (list != null && list.Count > 0) {
				InitializePaveAreaPage(list);
			}
		});
	}
	
	private void InitializePaveAreaPage(List<KeyValuePair<string, PavingAreaType>> list)
	{
		int dataCount = list.Count;
		// The caller already filters out empty lists, but an empty one would hide the section and
		// build nothing.
		if (dataCount < 1) {
			if (_hideAreaContainer.gameObject.activeSelf) {
				_hideAreaContainer.gameObject.SetActive(false);
			}
			return;
		}

		if (!_hideAreaContainer.gameObject.activeSelf) {
			_hideAreaContainer.gameObject.SetActive(true);
		}

		SetBackground(dataCount);
		Instantiation(list, dataCount);
	}

	private void Instantiation(List<KeyValuePair<string, PavingAreaType>> list, int dataCount)
	{
		string dir = WindowResourceDefine.ItemDir + WindowResourceDefine.itemPath[ItemID.ItemID_HideArea];
		GameObject prefab = Resources.Load<GameObject>(dir);
		
		GameUtility.InstantiatePrefabList(dataCount, _areaGrid.transform, prefab, 
		                                  (GameObject obj, int index) => {
			PaveAreaToggle item = obj.GetComponent<PaveAreaToggle>();
			item.SetPaveArea(list[index].Key, list[index].Value);
		}, null);
		
		_areaGrid.repositionNow = true;
	}

	private void SetBackground(int dataCount)
	{
		// Ceiling division gives the row count: 7 areas at 3 per line give (7+2)/3=3 rows, so with
		// a cellHeight of 60 the section is 3*60+150=330 high.
		int rowNum = (dataCount + _areaGrid.maxPerLine - 1) / _areaGrid.maxPerLine;
		_hideAreaContainer.height = (int)(rowNum * _areaGrid.cellHeight + 150);
		
		// The background and border stretch to the sum of the four section heights.
		_background.height = _topContainer.height + _brightContainer.height + _hideAreaContainer.height + _resetContainer.height;
		_border.height = _background.height;
	}
	
	private void OnBgButtonClick(UIFrameWork.WindowWidget eventObj)
	{
		// Background and close both go through WindowMain.CloseOptionsWindow rather than closing
		// by ID.
		WindowMain.Instance.CloseOptionsWindow();
	}

	private void AdjustBright()
	{
		ShaderUtility.GlobalLightIntensity = _brightSlider.value;
	}

	private void AdjustReflect()
	{
		ShaderUtility.GlobalReflection = _reflectSlider.value;
	}

	private void OnCloseButtonClick(UIFrameWork.WindowWidget eventObj)
	{
		WindowMain.Instance.CloseOptionsWindow();
	}

	private void OnResetButtonClick(UIFrameWork.WindowWidget eventObj)
	{
		// The window is closed before the room's Reset is called.
		OnCloseButtonClick(_closeButton);
		AppConfig.CurrentRoomSceneInstance.Reset();
	}

	private void OnCloseWindow()
	{
		// Only the logout path closes this window by ID directly.
		Singleton<WindowManager>.Instance.CloseWindow(ID, null);
	}

	void OnDestroy()
	{
		ModelManager.onLogoutEvent -= OnCloseWindow;
	}
}
