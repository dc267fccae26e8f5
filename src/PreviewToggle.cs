/*
 * Each click plays a tween forward or in reverse, switches the label between the More and Hide
 * prompts, and reports the new state to WindowMain.
 */
using UnityEngine;
using com.sytelor;

public class PreviewToggle : MonoBehaviour {
	public UITweener tween; 

	private bool _value; // value是当前状态，动画播放完后状态才改变
	public UILabel _name;
	void OnClick() {
		if(UICamera.currentTouchID == -2) {
			return;
		}
		if(_value) { // false
			tween.PlayReverse();
			_value = false;
			_name.text = Configuration.Prompts[PromptID.More];
			WindowMain.Instance.OnPreviewToggleChange(false);
		} else { // true
			tween.PlayForward();
			_name.text = Configuration.Prompts[PromptID.Hide];
			_value = true;
			WindowMain.Instance.OnPreviewToggleChange(true);
		}
	}

	/// <summary>
	/// Rewinds without changing the label or notifying WindowMain.
	/// </summary>
	public void ResetToggle() {
		_value = false;
		tween.ResetToBeginning();
	}
}
