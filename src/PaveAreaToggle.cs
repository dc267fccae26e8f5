/*
 * One row of the paving-area visibility list: SetPaveArea seeds the toggle from
 * PavingAreaUtility.IsShow and sets the label, and each click pushes the toggle's value back
 * through PavingAreaUtility.Show.
 */
using UnityEngine;
using com.sytelor;

public class PaveAreaToggle : MonoBehaviour
{
	private PavingAreaType _type;
	private UIToggle _toggle;
	private UIFrameWork.WindowWidget _button;
	private UILabel _nameLabel;

	void Awake()
	{
		InitWidgets();
	}

	private void InitWidgets()
	{
		_nameLabel = GetComponentInChildren<UILabel>();
		_toggle = GetComponent<UIToggle>();
		
		_button = GetComponent<UIFrameWork.WindowWidget>();
		if (_button != null) {
			_button.OnMouseClick = OnButtonClick;
		}
	}

	private void OnButtonClick(UIFrameWork.WindowWidget eventObj)
	{
		// Uses the toggle's value as read at click time, for the type last passed to SetPaveArea.
		PavingAreaUtility.Show(_type, _toggle.value);
	}

	public void SetPaveArea(string name, PavingAreaType type)
	{
		_type = type;
		if (_toggle != null) {
			_toggle.value = PavingAreaUtility.IsShow(_type);
		}

		_nameLabel.text = name;
	}
}
