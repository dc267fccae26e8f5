/*
 * Tab-style toggle for a scene category: Awake caches its sprite and label, and Value recolours
 * them. A click on an unselected tab that has a handler selects it and calls OnMouseClick.
 */
using UnityEngine;

public class SceneCategoryToggle : MonoBehaviour
{
	public delegate void onMouseClick(SceneCategoryToggle eventObj);
	public onMouseClick OnMouseClick;

	private bool _value;
	public bool Value
	{
		get
		{
			return _value;
		}

		set
		{
			_value = value;

			SwitchToggleStatus(_value);
		}
	}

	private UISprite _iconSprite;
	private UILabel _nameLabel;

	void Awake()
	{
		InitWidget();
	}

	void InitWidget()
	{
		_iconSprite = GetComponent<UISprite>();
		_nameLabel = GetComponentInChildren<UILabel>();
	}

	[SerializeField]
	private Color _writeColor, _mainColor;

	void OnClick()
	{
		if (UICamera.currentTouchID == -2)
		{
			return;
		}

		if (!_value)
		{
			if (OnMouseClick != null)
			{
				SwitchToggleStatus(true);
				_value = true;
				OnMouseClick(this);
			}
		}
	}

	/// <summary>
	/// The selected and unselected states swap the two serialized colours between the label and the
	/// sprite.
	/// </summary>
	void SwitchToggleStatus(bool v)
	{
		if (v)
		{
			_nameLabel.color = _writeColor;
			_iconSprite.color = _mainColor;
		}
		else
		{
			_nameLabel.color = _mainColor;
			_iconSprite.color = _writeColor;
		}
	}
}
