/*
 * Window for editing the joint between tiles on WindowMain's current material: a slider sets the
 * gap width and a grid of colour buttons sets the gap colour, both through ShaderUtility. After
 * each change, every renderer under the room mesh root that shares the material has its area
 * scheme recorded. The window closes itself on logout and removes that handler in OnDestroy.
 */
using UnityEngine;
using System;
using UIFrameWork;
using com.sytelor;


public class WindowJoint : BaseWindow {

	/// <summary>
	/// 关闭按钮
	/// </summary>
	private GameObject _closeButton;

	/// <summary>
	/// 缝隙滚动条
	/// </summary>
	private UISlider _jointSlider;

	/// <summary>
	/// 缝隙滚动条的拖动按钮后面的值显示
	/// </summary>
	private UILabel _thumLabel;

	/// <summary>
	/// 当前颜色单选
	/// </summary>
	private UIToggle _curColorToggle;

	/// <summary>
	/// 当前颜色精灵
	/// </summary>
	private UISprite _curColorSprite;

	/// <summary>
	/// 当前颜色文本
	/// </summary>
	private UILabel _curColorLabel;

	/// <summary>
	/// 颜色画板
	/// </summary>
	private Transform _colorsTrans;

	protected override void SetWindowID() {
		ID = WindowID.WindowID_Joint;
	}

	protected override void InitWindowOnAwake() {
		base.InitWindowOnAwake();

		Type = WindowType.Normal;
	}

	void Start() {
		ModelManager.onLogoutEvent += OnCloseWindow;
		_closeButton = GameUtility.FindChild(transform, "Close_Button");
		if(_closeButton != null) {
			UIEventListener.Get(_closeButton).onClick = OnCloseButtonClick;
		}

		_jointSlider = GameUtility.FindChild(transform, "Joint_Slider").GetComponent<UISlider>();
		if(_jointSlider != null) {
			_thumLabel = _jointSlider.GetComponentInChildren<UILabel>();
			EventDelegate.Add(_jointSlider.onChange, AdjustJointWidth);
			// 将滚动条值设为当前瓷砖的宽度
			_jointSlider.value = ShaderUtility.GetGapWidth(WindowMain.Instance.CurMaterial);
			// The label shows the slider value times ten, rounded to one decimal: 0.25 reads 2.5.
			_thumLabel.text = (Math.Round(_jointSlider.value * 10, 1)).ToString();
		}

		_curColorSprite = GameUtility.FindChild(transform, "CurColor_Sprite").GetComponent<UISprite>();
		if(_curColorSprite != null) {
			_curColorSprite.color = ShaderUtility.GetGapColor(WindowMain.Instance.CurMaterial);
		}

		_colorsTrans = GameUtility.FindChild(transform, "Color_Grid").transform;
		if(_colorsTrans != null) {
			// Only children carrying a WindowWidget become colour buttons; others are skipped.
			for(int i = 0, count = _colorsTrans.childCount; i < count; i++) {
				var colorButton = _colorsTrans.GetChild(i).GetComponent<WindowWidget>();
				if(colorButton != null) {
					colorButton.OnMouseClick = OnColorButtonClick;
				}
			}
		}

		// 打开一个透明的按钮
		WindowMain.Instance.TurnOnTransparentButton();
	}

	// 改变颜色
	void OnColorButtonClick(WindowWidget eventObj) {
		// The picked colour comes from the button's child named Color_Sprite and is also shown in
		// the current-colour sprite.
		var colorSprite = GameUtility.FindChild(eventObj.transform, "Color_Sprite");
		var color = colorSprite.GetComponent<UISprite>().color;
		_curColorSprite.color = color;
		ShaderUtility.SetGapColor(WindowMain.Instance.CurMaterial, color);
		RecordArea();
	}

	// 关闭窗口
	void OnCloseButtonClick(GameObject eventObj) {
		WindowMain.Instance.CloseWindowJoint();
	}

	// 调整缝隙宽度
	void AdjustJointWidth() {
		_thumLabel.text = (Math.Round(_jointSlider.value * 10, 1)).ToString();
		ShaderUtility.SetGapWidth(WindowMain.Instance.CurMaterial, _jointSlider.value);
		RecordArea();
	}

	// 记录使用当前材质的区域的方案
	void RecordArea() {
		foreach(var render in AppConfig.RoomSceneMeshRoot.GetComponentsInChildren<Renderer>()) {
			// Comparing sharedMaterial picks out the renderers that use the exact material being
			// edited.
			if(render.sharedMaterial == WindowMain.Instance.CurMaterial) {
				RoomSceneInfo.RecordAreaScheme(render.gameObject);
			}
		}
	}

	void OnCloseWindow() {
		WindowManager.Instance.CloseWindow(ID);
	}

	void OnDestroy() {
		// Unsubscribing keeps the static logout event from calling into a destroyed window.
		ModelManager.onLogoutEvent -= OnCloseWindow;
	}
}
