/*
 * Represents one selectable item in a filter group. Assigning a data model (room type, house type,
 * city, real estate or style) renames the GameObject, caches the small layout's sprite and label,
 * and shows the model's name. Assigning a CacheType or SortType caches the large layout's circle,
 * icon and label instead. Value records selection and recolours whichever layout is cached, and
 * NGUI's OnClick forwards clicks on an unselected item to the OnMouseClick handler set by the
 * owning group.
 */
using UnityEngine;
using com.sytelor;

public class FiltrateToggle : MonoBehaviour
{
	public delegate void onMouseClick(FiltrateToggle eventObj);
	public onMouseClick OnMouseClick;
	
	private bool _mValue;
	/// <summary>
	/// Setting Value before any data, CacheType or SortType setter has run uses widget references
	/// that are still unset.
	/// </summary>
	public bool Value
	{
		get
		{
			return _mValue;
		}
		set 
		{
			_mValue = value;
			SwitchStatus(_mValue);
		}
	}

    private RoomTypeItemModel _RoomType;
    public RoomTypeItemModel RoomType
	{
		get
		{
			return _RoomType;
		}

		set
		{
			_RoomType = value;

			SetRoomTypeButton();
		}
	}

    private HouseTypeItemModel _HouseType;
    public HouseTypeItemModel HouseType
	{
		get
		{
			return _HouseType;
		}

		set
		{
			_HouseType = value;

			SetHouseTypeButton();
		}
	}

    private CityItemModel _city;
    public CityItemModel City
	{
		get
		{
			return _city;
		}

		set
		{
			_city = value;

			SetCityButton();
		}
	}

    private RealEstateItemModel _realEstate;
    public RealEstateItemModel RealEstate
	{
		get
		{
			return _realEstate;
		}

		set
		{
			_realEstate = value;

			SetRealEstateButton();
		}
	}

    private StyleTypeItemModel _Style;
    public StyleTypeItemModel Style
	{
		get
		{
			return _Style;
		}

		set
		{
			_Style = value;

			SetStyleButton();
		}
	}

	private CacheType _CacheType;
	public CacheType CacheType
	{
		get
		{
			return _CacheType;
		}

		set
		{
			_CacheType = value;

			InitLargeToggle();
		}
	}

	private SortType _SortType;
	public SortType SortType
	{
		get
		{
			return _SortType;
		}

		set
		{
			_SortType = value;
			// Sort items do not mark themselves selected on click, so they stay unselected and
			// every click reaches the handler.
			_isToggle = false;

			InitLargeToggle();
		}
	}

	private UIFrameWork.WindowWidget _button;

	private UISprite _sIconSprite;
	private UILabel _sNameLabel;

	void InitSmallToggle()
	{
		_sIconSprite = GetComponent<UISprite>();
		_sNameLabel = GetComponentInChildren<UILabel>();

		_isSmall = true;
	}

	private UISprite _circleSprite;
	private UISprite _iconSprite;
	private UILabel _lNamelabel;

	void InitLargeToggle()
	{
		_circleSprite = GameUtility.FindChild(transform, "Circle_Sprite").GetComponent<UISprite>();
		_iconSprite = GameUtility.FindChild(transform, "Icon_Sprite").GetComponent<UISprite>();
		_lNamelabel = GetComponentInChildren<UILabel>();
	}

	Color32 _activeColor = new Color32(204, 33, 39, 255);
	Color32 _inActiveColor = new Color32(141, 145, 156, 255);

	/// <summary>
	/// Only the data setters set this, so it decides which set of widgets SwitchStatus recolours.
	/// </summary>
	private bool _isSmall;

	void SwitchStatus(bool active)
	{
		if (active)
		{
			if (_isSmall)
			{
				_sIconSprite.color = _activeColor;
				_sNameLabel.color = _activeColor;
			}
			else
			{
				_circleSprite.color = _activeColor;
				_iconSprite.color = _activeColor;
				_lNamelabel.color = _activeColor;
			}
		}
		else
		{
			if (_isSmall)
			{
				_sIconSprite.color = _inActiveColor;
				_sNameLabel.color = _inActiveColor;
			}
			else
			{
				_circleSprite.color = _inActiveColor;
				_iconSprite.color = _inActiveColor;
				_lNamelabel.color = _inActiveColor;
			}
		}
	}

	private bool _isToggle = true;
	void OnClick()
	{
		if (UICamera.currentTouchID == -2)
		{
			return;
		}

		// Clicks on a selected item, or on one with no handler set, do nothing. The item marks
		// itself selected before the handler runs, and the handler then clears the previously
		// selected item.
		if (!_mValue)
		{
			if (OnMouseClick != null)
			{
				if (_isToggle)
				{
					SwitchStatus(true);
					_mValue = true;
				}
				OnMouseClick(this);
			}
		}
	}

	void SetHouseTypeButton()
	{
		name = "HouseTypeButton" + _HouseType.order;

		InitSmallToggle();
		_sNameLabel.text = _HouseType.name;
	}

	void SetCityButton()
	{
		name = _city.name;

		InitSmallToggle();
		_sNameLabel.text = _city.name;
	}

	void SetRealEstateButton()
	{
		name = _realEstate.name;

		InitSmallToggle();
		_sNameLabel.text = _realEstate.name;
	}

	void SetRoomTypeButton()
	{
		name = _RoomType.code;

		InitSmallToggle();
		_sNameLabel.text = _RoomType.name;
	}

	void SetStyleButton()
	{
		name = "StyleButton" + _Style.order;

		InitSmallToggle();
		_sNameLabel.text = _Style.name;
	}
}
