/*
 * Builds and drives one filter group in the scene-category panel. Assigning a GroupStandard sets
 * the group's icon and title, then fills its container with FiltrateToggle items, either from
 * asynchronous data requests (rooms, house types, styles, cities, real estates) or from children
 * already in the container (cache status and sort order). Each built item is placed in a
 * three-column grid and routes its clicks to OnFiltrateToggleClick; the first item is selected
 * unless the group lists real estates. A click moves the single selection held in _currentToggle
 * and writes the chosen value into WindowHome.Instance, which then reloads the scene list. The
 * Refresh methods re-bind titles and data without setting layout, handlers or selection.
 */
using UnityEngine;
using System.Collections.Generic;
using com.sytelor;

public class FiltrateParentToggle : MonoBehaviour
{
	/// <summary>
	/// Found by child name in Awake; InitToggle writes to these, so Standard must not be assigned
	/// before Awake has run.
	/// </summary>
	private UISprite _icon;
	private UILabel _nameLabel;
	private Transform _filtratesContainer;

	/// <summary>
	/// Cloned once per data item by the data-driven builders; it is expected to carry a
	/// FiltrateToggle component.
	/// </summary>
	[SerializeField] private GameObject _filtratePrefab;

	private GroupStandard _standard;
	/// <summary>
	/// Assigning a value, even the same one again, reruns InitToggle and so rebuilds the group;
	/// WindowSceneCategories relies on this to switch groups and to reset the cache group.
	/// </summary>
	public GroupStandard Standard
	{
		get
		{
			return _standard;
		}

		set
		{
			_standard = value;

			InitToggle();
		}
	}

	private FiltrateToggle _currentToggle;
	public FiltrateToggle CurrentToggle
	{
		get
		{
			return _currentToggle;
		}

		set
		{
			_currentToggle = value;
		}
	}

	private bool _isRefresh;
	/// <summary>
	/// Shared by the room and style builders: whichever response arrives first collapses the
	/// container's height to zero, once per instance, whether or not its request succeeded.
	/// </summary>
	private bool _isInit = true;

	void Awake()
	{
		_icon = GameUtility.FindChild(transform, "Icon_Sprite").GetComponent<UISprite>();
		_nameLabel = GameUtility.FindChild(transform, "Name_Label").GetComponent<UILabel>();
		_filtratesContainer = GameUtility.FindChild(transform, "Filtrates_Container").transform;
	}

	/// <summary>
	/// Maps each standard to an icon sprite, a prompt text and the builder that fills the
	/// container; a standard missing from the switch leaves the group as it was.
	/// </summary>
	void InitToggle()
	{
		switch (_standard)
		{
			case GroupStandard.Room:
				InitToggle("Icon_Room", Configuration.Prompts[PromptID.Space], InsRoomsToggles);
				break;
			case GroupStandard.HouseType:
				InitToggle("Icon_HouseType", Configuration.Prompts[PromptID.HouseType], InsHouseTypeToggles);
				break;
			case GroupStandard.Style:
				InitToggle("Icon_Style", Configuration.Prompts[PromptID.Style], InsStyleToggles);
				break;
			case GroupStandard.City:
				InitToggle("Icon_City", Configuration.Prompts[PromptID.City], InsCityButtons);
				break;
			case GroupStandard.Realestate:
				InitToggle("Icon_A", Configuration.Prompts[PromptID.Realestate], InsRealEstateToggles);
				break;
			case GroupStandard.CachedStatus:
				InitToggle("Icon_CachedStatus", Configuration.Prompts[PromptID.DownloadStatus], InitializeCacheButtons);
				break;
			case GroupStandard.Sort:
				InitToggle("Icon_Sort", Configuration.Prompts[PromptID.SortStatus], InitializeSortButtons);
				break;
		}

	}

	/// <summary>
	/// MakePixelPerfect resizes the sprite to the new sprite's native size. The callback runs last,
	/// so asynchronous builders start only after the title is set.
	/// </summary>
	void InitToggle(string icon, string name, System.Action callback = null)
	{
		_icon.spriteName = icon;
		_icon.MakePixelPerfect();
		_nameLabel.text = name;

		if (callback != null)
		{
			callback();
		}
	}

	void InsRoomsToggles()
	{
		// The response's Key reports success and Value.list holds the items; a failed response
		// builds nothing and shows no message here.
		ModelInfo.GetRoomType((roomsKV) =>
		{
			if (roomsKV.Key)
			{
                List<RoomTypeItemModel> rooms = roomsKV.Value.list;

				GameUtility.InstantiatePrefabList(rooms.Count, _filtratesContainer, _filtratePrefab, (obj, index) =>
				{
					FiltrateToggle toggle = obj.GetComponent<FiltrateToggle>();
					toggle.RoomType = rooms[index];

                    // The scene list reloads when the last item is bound, and this runs before
                    // that item's own SetToggle call.
                    if (index == rooms.Count - 1)
                    {
                        WindowHome.Instance.InitializeScenes();
                    }

                    SetToggle(obj, index, toggle);
				});
			}

			if (_isInit)
			{
				_filtratesContainer.localScale = new Vector3(1f, 0f, 1f);
				_isInit = false;
			}
		});
	}

    public void InsHouseTypeToggles()
	{
        // Follows the same flow as the room builder, but without the one-time collapse of the
        // container.
        ModelInfo.GetHouseType((typesKV) =>
		{
			if (typesKV.Key)
			{
				List<HouseTypeItemModel> houseTypes = typesKV.Value.list;

				GameUtility.InstantiatePrefabList(houseTypes.Count, _filtratesContainer, _filtratePrefab, (obj, index) =>
				{
					FiltrateToggle toggle = obj.GetComponent<FiltrateToggle>();
					toggle.HouseType = houseTypes[index];

                    if (index == houseTypes.Count - 1)
                    {
                        WindowHome.Instance.InitializeScenes();
                    }

                    SetToggle(obj, index, toggle);
				});
			}
		});
	}

	void InsStyleToggles()
	{
		ModelInfo.GetStyleType((stylesKV) =>
		{
			if (stylesKV.Key)
			{
                List<StyleTypeItemModel> styles = stylesKV.Value.list;

				// Unlike rooms and house types, binding styles does not reload the scene list.
				GameUtility.InstantiatePrefabList(styles.Count, _filtratesContainer, _filtratePrefab, (obj, index) =>
				{
					FiltrateToggle toggle = obj.GetComponent<FiltrateToggle>();
					toggle.Style = styles[index];

					SetToggle(obj, index, toggle);
				});
			}
			else if(stylesKV.Value != null)
			{
				// A failed response that still carries a body shows its errmsg as a short toast; a
				// null body fails silently.
				PopupsManager.ShowToastShortTime(stylesKV.Value.errmsg);
			}

			if (_isInit)
			{
				_filtratesContainer.localScale = new Vector3(1f, 0f, 1f);
				_isInit = false;
			}
		});
	}

	void InsCityButtons()
	{
		ModelInfo.GetCity((citiesKV) =>
		{
			if (citiesKV.Key)
			{
                List<CityItemModel> cities = citiesKV.Value.list;

				GameUtility.InstantiatePrefabList(cities.Count, _filtratesContainer, _filtratePrefab, (obj, index) =>
				{
					FiltrateToggle toggle = obj.GetComponent<FiltrateToggle>();
					toggle.City = cities[index];

					// The first city becomes WindowHome's current city, and group B is switched to
					// real estates, which requests that city's estates. With cities A, B and C,
					// the estate group shows A's estates until another city is clicked.
					if (index == 0)
					{
                        WindowHome.Instance.CurrentCity = cities[index];
						WindowSceneCategories.Instance.OnRealestateToggleChange();
					}

					if (index == cities.Count - 1)
					{
                        WindowHome.Instance.InitializeScenes();
					}

                    SetToggle(obj, index, toggle);
				});
			}
			else if(citiesKV.Value != null)
			{
				PopupsManager.ShowToastShortTime(citiesKV.Value.errmsg);
			}
		});
	}

	void InsRealEstateToggles()
	{
        // Reads WindowHome.Instance.CurrentCity at call time, so the city must be set first;
        // CityToggleClick and the first-city binding do that.
        ModelManager.GetRealEstatesFromCity(WindowHome.Instance.CurrentCity, (realEstates) =>
		{
			if (realEstates != null && realEstates.Count > 0)
			{
				GameUtility.InstantiatePrefabList(realEstates.Count, _filtratesContainer, _filtratePrefab, (obj, index) =>
				{
					FiltrateToggle toggle = obj.GetComponent<FiltrateToggle>();
					toggle.RealEstate = realEstates[index];

					// Passing true leaves every estate unselected, so no estate filter applies
					// until the user picks one.
					SetToggle(obj, index, toggle, true);
				});
			}
			else
			{
				// Null or empty results build nothing and only log a message.
				Debug.Log("无楼盘信息");
			}
		});
	}

	/// <summary>
	/// Works on items already placed under the container rather than on loaded data. The two named
	/// buttons become Cached and NotCached, and any other child becomes All and is selected. With
	/// several such children, each is selected, and the last one found becomes _currentToggle.
	/// </summary>
	void InitializeCacheButtons()
	{
		FiltrateToggle[] toggles = _filtratesContainer.GetComponentsInChildren<FiltrateToggle>();
		foreach (FiltrateToggle toggle in toggles)
		{
			if (toggle.name.Equals("Cached_Button"))
			{
				toggle.CacheType = CacheType.Cached;
				toggle.Value = false;
			}
			else if (toggle.name.Equals("NotCached_Button"))
			{
				toggle.CacheType = CacheType.NotCached;
				toggle.Value = false;
			}
			else
			{
				toggle.CacheType = CacheType.All;
				_currentToggle = toggle;
				toggle.Value = true;
			}

			toggle.OnMouseClick = OnFiltrateToggleClick;
		}
	}

	/// <summary>
	/// Child names are matched by substring in this order, so a name containing both LRU and Newest
	/// becomes Recent, and anything unmatched sorts by Area. No selection is set here.
	/// </summary>
	void InitializeSortButtons()
	{
		FiltrateToggle[] toggles = _filtratesContainer.GetComponentsInChildren<FiltrateToggle>();
		foreach (FiltrateToggle toggle in toggles)
		{
			if (toggle.name.Contains("LRU"))
			{
				toggle.SortType = SortType.Recent;
			}
			else if (toggle.name.Contains("Newest"))
			{
				toggle.SortType = SortType.Newest;
			}
			else if (toggle.name.Contains("Popularity"))
			{
				toggle.SortType = SortType.Popularity;
			}
			else
			{
				toggle.SortType = SortType.Area;
			}

			toggle.OnMouseClick = OnFiltrateToggleClick;
		}
	}

	/// <summary>
	/// Places the item, routes its clicks here and sets its initial selection. In a normal group,
	/// item 0 is selected and recorded and the rest are cleared. In a real-estate group, any item
	/// found selected is cleared along with _currentToggle.
	/// </summary>
	void SetToggle(GameObject obj, int index, FiltrateToggle toggle, bool isRealEstate = false)
	{
		SetButtonPosition(obj.transform, index);

		toggle.OnMouseClick = OnFiltrateToggleClick;

		if (isRealEstate)
		{
			if (toggle.Value)
			{
				toggle.Value = false;
				_currentToggle = null;
			}
		}
		else
		{
			if (index == 0)
			{
				toggle.Value = true;
				_currentToggle = toggle;
			}
			else
			{
				toggle.Value = false;
			}
		}
	}

	/// <summary>
	/// Lays items out three per row at x = -226, 0 and 226, with rows 125 apart starting 90 below
	/// the container's origin. For i = 4, column 4 % 3 = 1 gives x = 0. Row 4 / 3 = 1 is integer
	/// division, already whole before Ceil, so y = -(1 * 125) - 90 = -215.
	/// </summary>
	void SetButtonPosition(Transform trans, int i)
	{
		if (i % 3 == 0)
		{
			trans.localPosition = new Vector3(-226f, -(Mathf.Ceil(i / 3) * 125f) - 90f, 0f);
		}
		else if (i % 3 == 1)
		{
			trans.localPosition = new Vector3(0f, -(Mathf.Ceil(i / 3) * 125f) - 90f, 0f);
		}
		else if (i % 3 == 2)
		{
			trans.localPosition = new Vector3(226f, -(Mathf.Ceil(i / 3) * 125f) - 90f, 0f);
		}
	}

	void OnFiltrateToggleClick(FiltrateToggle eventObj)
	{
		// Clicks with NGUI touch ID -2, the right mouse button, are ignored.
		if (UICamera.currentTouchID == -2)
		{
			return;
		}

		// Sort items bypass the shared selection: they never set _currentToggle or change Value,
		// and go straight to the sort handler.
		if (_standard.Equals(GroupStandard.Sort))
		{
			SortToggleClick(eventObj);
			return;
		}

		// The previous item is cleared first so only one item in the group shows as selected;
		// after a real-estate rebuild, _currentToggle may be null.
		if (_currentToggle != null)
		{
			_currentToggle.Value = false;
		}

		eventObj.Value = true;

		_currentToggle = eventObj;

		// Each handler writes the clicked item's value into WindowHome and reloads scenes.
		switch (_standard)
		{
			case GroupStandard.Room:
				RoomToggleClick(eventObj);
				break;
			case GroupStandard.HouseType:
				HouseTypeToggleClick(eventObj);
				break;
			case GroupStandard.Style:
				StyleToggleClick(eventObj);
				break;
			case GroupStandard.City:
				CityToggleClick(eventObj);
				break;
			case GroupStandard.Realestate:
				RealestateToggleClick(eventObj);
				break;
			case GroupStandard.CachedStatus:
				CachedToggleClick(eventObj);
				break;
		}
	}

	void RoomToggleClick(FiltrateToggle eventObj)
	{
        // int.Parse throws FormatException if the id string is not a whole number.
        WindowHome.Instance.CurrentRoomTypeId = int.Parse(eventObj.RoomType.id);
        WindowHome.Instance.InitializeScenes();
	}

	void HouseTypeToggleClick(FiltrateToggle eventObj)
	{
        WindowHome.Instance.CurrentHouseTypeId = int.Parse(eventObj.HouseType.id);
        WindowHome.Instance.InitializeScenes();
	}

	void StyleToggleClick(FiltrateToggle eventObj)
	{
        WindowHome.Instance.CurrentStyleId = int.Parse(eventObj.Style.id);
         WindowHome.Instance.InitializeScenes();
	}

	/// <summary>
	/// Changing city clears the selected estate and rebuilds group B with the new city's estates
	/// before reloading scenes.
	/// </summary>
	void CityToggleClick(FiltrateToggle eventObj)
	{
        WindowHome.Instance.CurrentCity = eventObj.City;

        if (WindowHome.Instance.CurrentRealEstate != null)
        {
            WindowHome.Instance.CurrentRealEstate = null;
        }

		WindowSceneCategories.Instance.OnRealestateToggleChange();
        WindowHome.Instance.InitializeScenes();
	}

	/// <summary>
	/// Estates reload through InitializeScenesFromRealEstateItemModel instead of the generic
	/// InitializeScenes.
	/// </summary>
	void RealestateToggleClick(FiltrateToggle eventObj)
	{
        WindowHome.Instance.CurrentRealEstate = eventObj.RealEstate;
		WindowHome.Instance.InitializeScenesFromRealEstateItemModel(false);
	}

	void CachedToggleClick(FiltrateToggle eventObj)
	{
        WindowHome.Instance.CurrentCacheType = eventObj.CacheType;
        WindowHome.Instance.InitializeScenes();
	}

	void SortToggleClick(FiltrateToggle eventObj)
	{
        WindowHome.Instance.CurrentSortType = eventObj.SortType;
        WindowHome.Instance.InitializeScenes();
	}

	/// <summary>
	/// Re-reads the title and re-binds room data on the items InstantiatePrefabList yields. Unlike
	/// the builders, it sets no position, click handler or selection, and it leaves the icon
	/// unchanged.
	/// </summary>
	public void RefreshRoom()
	{
		_nameLabel.text = Configuration.Prompts[PromptID.Space];
		ModelInfo.GetRoomType((roomsKV) =>
		{
			if (roomsKV.Key)
			{
				List<RoomTypeItemModel> rooms = roomsKV.Value.list;

				GameUtility.InstantiatePrefabList(rooms.Count, _filtratesContainer, _filtratePrefab, (obj, index) =>
				{
					FiltrateToggle toggle = obj.GetComponent<FiltrateToggle>();
					toggle.RoomType = rooms[index];
				});
			}
		});
	}

	public void RefreshHouseType()
	{
		_nameLabel.text = Configuration.Prompts[PromptID.HouseType];
		ModelInfo.GetHouseType((typesKV) =>
		{
			if (typesKV.Key)
			{
				List<HouseTypeItemModel> houseTypes = typesKV.Value.list;

				GameUtility.InstantiatePrefabList(houseTypes.Count, _filtratesContainer, _filtratePrefab, (obj, index) =>
				{
					FiltrateToggle toggle = obj.GetComponent<FiltrateToggle>();
					toggle.HouseType = houseTypes[index];
				});
			}
		});
	}

	/// <summary>
	/// Unlike InsCityButtons, binding the first city here does not change WindowHome's current city
	/// or rebuild group B.
	/// </summary>
	public void RefreshCities()
	{
		_nameLabel.text = Configuration.Prompts[PromptID.City];
		ModelInfo.GetCity((citiesKV) => 
		{
			if (citiesKV.Key)
			{
                List<CityItemModel> cities = citiesKV.Value.list;

				GameUtility.InstantiatePrefabList(cities.Count, _filtratesContainer, _filtratePrefab, (obj, index) =>
				{
					FiltrateToggle toggle = obj.GetComponent<FiltrateToggle>();
					toggle.City = cities[index];
				});
			}
			else if(citiesKV.Value != null)
			{
				PopupsManager.ShowToastShortTime(citiesKV.Value.errmsg);
			}
		});

	}

	/// <summary>
	/// Uses WindowHome's current city as it stands when called.
	/// </summary>
	public void RefreshRealEstate()
	{
		_nameLabel.text = Configuration.Prompts[PromptID.Realestate];

        ModelManager.GetRealEstatesFromCity(WindowHome.Instance.CurrentCity, (realEstates) =>
		{
			if (realEstates != null && realEstates.Count > 0)
			{
				GameUtility.InstantiatePrefabList(realEstates.Count, _filtratesContainer, _filtratePrefab, (obj, index) =>
				{
					FiltrateToggle toggle = obj.GetComponent<FiltrateToggle>();
					toggle.RealEstate = realEstates[index];
				});
			}
			else
			{
				Debug.Log("无楼盘信息");
			}
		});
	}

	public void RefreshStyle()
	{
		_nameLabel.text = Configuration.Prompts[PromptID.Style];
		ModelInfo.GetStyleType((stylesKV) =>
		{
			if (stylesKV.Key)
			{
                List<StyleTypeItemModel> styles = stylesKV.Value.list;

				GameUtility.InstantiatePrefabList(styles.Count, _filtratesContainer, _filtratePrefab, (obj, index) =>
				{
					FiltrateToggle toggle = obj.GetComponent<FiltrateToggle>();
					toggle.Style = styles[index];
				});
			}
			else if (stylesKV.Value != null)
			{
				PopupsManager.ShowToastShortTime(stylesKV.Value.errmsg);
			}
		});
	}
}
