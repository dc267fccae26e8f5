/*
 * Colour swatch on a button: Start hooks the button's WindowWidget click and caches a child
 * UISprite, whose colour the Color property returns.
 */
using UnityEngine;
using com.sytelor;
using UIFrameWork;

public class ColorItem : MonoBehaviour {

	/*
	 * 1.	颜色组件挂载在按钮上
	 * 2.	绑定UIPanel和UIButton事件  ->   WindowWidget类
	 */

	private UISprite _colorSprite;

	private WindowWidget _button;

	/// <summary>
	/// Usable only after Start has cached the sprite.
	/// </summary>
	public Color Color {
		get { return _colorSprite.color; }
	}

	void Start() {
		_button = GetComponent<WindowWidget>();
		if(_button != null) {
			_button.OnMouseClick = OnButtonClick;
		}
		_colorSprite = GameUtility.FindChild(transform, string.Empty).GetComponent<UISprite>();
	}

	// 点击颜色
	void OnButtonClick(WindowWidget eventObj) {
	}
}
