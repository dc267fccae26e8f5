/*
 * Controls the scene-category panel: three category tabs and four FiltrateParentToggle groups (A,
 * B, C, D). Start wires the tabs, selects the single tab and assigns each group its initial
 * standard, which starts their data requests. Clicking a new tab resets WindowHome's scene
 * conditions, sets the category and reassigns group standards, then repositions the table. The
 * panel slides in through a position tween, a background catcher slides it back out, and the
 * window closes on logout.
 */
using UnityEngine;
using UIFrameWork;
using com.sytelor;

public class WindowSceneCategories : BaseWindow
{
	/// <summary>
	/// Set on awake; FiltrateParentToggle calls through it when the first city is bound or a city
	/// is clicked.
	/// </summary>
	public static WindowSceneCategories Instance;

	private WindowWidget _backgroudButton;

	private TweenPosition _posTween;

	private SceneCategoryToggle _singleToggle;
	private SceneCategoryToggle _houseTypeToggle;
	private SceneCategoryToggle _realestateToggle;

	private UITable _categoryTable;

	private FiltrateParentToggle _parentA;
	private FiltrateParentToggle _parentB;
	public FiltrateParentToggle ParentB
	{
		get
		{
			return _parentB;
		}
	}

	private FiltrateParentToggle _parentC;
	private FiltrateParentToggle _parentD;

	protected override void SetWindowID()
	{
		ID = WindowID.WindowID_SceneCategories;
	}

	protected override void InitWindowOnAwake()
	{
		base.InitWindowOnAwake();
		Type = WindowType.Normal;
        Instance = this;
	}

	void Start()
	{
        // The subscription is removed in OnDestroy, so the handler goes away with the window.
        ModelManager.onLogoutEvent += OnCloseWindow;
		InitWidgets();
	}

	void InitWidgets()
	{
		_backgroudButton = GetWidget("Backgorund");
		if (_backgroudButton != null)
		{
			_backgroudButton.OnMouseClick = OnBackgroundButtonCLick;
			_backgroudButton.gameObject.SetActive(false);
		}

		_posTween = GameUtility.FindChild(transform, "Categories_Container").GetComponent<TweenPosition>();

		_singleToggle = GameUtility.FindChild(transform, "Single_Toggle").GetComponent<SceneCategoryToggle>();
		if (_singleToggle != null)
		{
			_singleToggle.OnMouseClick = OnSingleToggleClick;

			// The single tab is recorded as current before it is selected, so the first switch to
			// another tab has a previous tab to clear.
			_currentSceneCategory = _singleToggle;
			_singleToggle.Value = true;
		}

		_houseTypeToggle = GameUtility.FindChild(transform, "HouseType_Toggle").GetComponent<SceneCategoryToggle>();
		if (_houseTypeToggle != null)
		{
			_houseTypeToggle.OnMouseClick = OnHouseTypeToggleClick;
		}

		_realestateToggle = GameUtility.FindChild(transform, "Realestate_Toggle").GetComponent<SceneCategoryToggle>();
		if (_realestateToggle != null)
		{
			_realestateToggle.OnMouseClick = OnRealestateToggleClick;
		}

		_categoryTable = GameUtility.FindChild(transform, "Category_Table").GetComponent<UITable>();

		_parentA = GameUtility.FindChild(transform, "AParent_Toggle").GetComponent<FiltrateParentToggle>();
		if (_parentA != null)
		{
			// Each assignment rebuilds that group at once, and groups A and B start asynchronous
			// requests.
			_parentA.Standard = GroupStandard.Room;
		}

		_parentB = GameUtility.FindChild(transform, "BParent_Toggle").GetComponent<FiltrateParentToggle>();
		if (_parentB != null)
		{
			_parentB.Standard = GroupStandard.Style;
		}

		_parentC = GameUtility.FindChild(transform, "CParent_Toggle").GetComponent<FiltrateParentToggle>();
		if (_parentC != null)
		{
			_parentC.Standard = GroupStandard.CachedStatus;
		}

		_parentD = GameUtility.FindChild(transform, "DParent_Toggle").GetComponent<FiltrateParentToggle>();
		if (_parentD != null)
		{
			_parentD.Standard = GroupStandard.Sort;
		}
	}

	void OnBackgroundButtonCLick(WindowWidget eventObj)
	{
		_backgroudButton.gameObject.SetActive(false);
		// Hides the background catcher and slides the panel back; ShowWindow does the reverse.
		_posTween.PlayReverse();
	}

	public void ShowWindow()
	{
		_backgroudButton.gameObject.SetActive(true);
		_posTween.PlayForward();
	}

	private SceneCategoryToggle _currentSceneCategory;

	void OnSingleToggleClick(SceneCategoryToggle eventObj)
	{
		OnSceneCategoryToggleClick(eventObj, SceneCategory.Universal);
	}

	void OnHouseTypeToggleClick(SceneCategoryToggle eventObj)
	{
		OnSceneCategoryToggleClick(eventObj, SceneCategory.HouseType);
	}

	void OnRealestateToggleClick(SceneCategoryToggle eventObj)
	{
		OnSceneCategoryToggleClick(eventObj, SceneCategory.Realestate);
	}

	void OnSceneCategoryToggleClick(SceneCategoryToggle eventObj, SceneCategory category)
	{
		// Re-clicking the current tab is ignored here, though the tab's own click handler already
		// skips selected tabs.
		if (_currentSceneCategory == eventObj)
		{
			return;
		}

		_currentSceneCategory.Value = false;
		_currentSceneCategory = eventObj;

        // Conditions are reset before the category changes and the groups rebuild, since clearing a
        // search and rebuilding both trigger scene reloads with the current conditions.
        WindowHome.Instance.ResetCurrentSceneCondition();

	    WindowHome.Instance.CurrentSceneCategory = category;

		switch (category)
		{
			case SceneCategory.Universal:
				OnSceneCategoryToggleAction(GroupStandard.Room, GroupStandard.Style, true);
				break;
			case SceneCategory.HouseType:
				OnSceneCategoryToggleAction(GroupStandard.HouseType, GroupStandard.Style, true);
				break;
			case SceneCategory.Realestate:
				OnSceneCategoryToggleAction(GroupStandard.City, GroupStandard.Realestate, false);
				break;
		}

		// Groups change size and visibility with the category, so the table is laid out again.
		_categoryTable.repositionNow = true;
	}

	public void OnSceneCategoryToggleAction(GroupStandard standardA, GroupStandard standardB, bool active = false)
	{
		_parentA.Standard = standardA;

		// For real estates, group B is left alone here, because binding the first city in group A
		// switches B to estates once cities load.
		if (!standardB.Equals(GroupStandard.Realestate))
		{
			_parentB.Standard = standardB;
		}
		// Cache and sort groups are hidden in development mode; the cache group shows the reset
		// condition (All) again.
		_parentC.gameObject.SetActive(active);
		_parentC.Standard = GroupStandard.CachedStatus;
		_parentD.gameObject.SetActive(active);
	}

	public void OnRealestateToggleChange()
	{
		_parentB.Standard = GroupStandard.Realestate;
	}

	/// <summary>
	/// Each refresh re-binds a category's pair of groups without rebuilding their selection.
	/// </summary>
	public void OnSingleRefresh()
	{
		_parentA.RefreshRoom();
		_parentB.RefreshStyle();
	}

	public void OnHouseTypeRefresh()
	{
		_parentA.RefreshHouseType();
		_parentB.RefreshStyle();
	}

	public void OnRealestateRefresh()
	{
        _parentA.RefreshCities();
        _parentB.RefreshRealEstate();
	}

    private void OnCloseWindow()
    {
        WindowManager.Instance.CloseWindow(ID);
    }

    private void OnDestroy()
    {
        ModelManager.onLogoutEvent -= OnCloseWindow;
    }
}
