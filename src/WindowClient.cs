/*
 * Runs the customer list window: it loads guests through ModelInfo.GetGuest, builds one ClientItem
 * row per guest and shows a reminder picture when there are none. The search box fetches the list
 * again on every change and shows only matching guests. Closing the search hides the add button
 * while a filtered list is still shown. _allGuests holds the last full list and _currentGuests the
 * list on screen. Deleting a row and adding a client both reload through InitGuests, and a logout
 * event closes the window.
 */
using com.sytelor;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UIFrameWork;
using UnityEngine;

/// <summary>
/// 客户列表界面
/// </summary>
public class WindowClient : BaseWindow
{
    /// <summary>
    /// This is set in Awake so rows and the new-client window can reach the list; nothing clears
    /// it.
    /// </summary>
    public static WindowClient Instance;

    private WindowWidget _backButton;

    private WindowWidget _addButton;
    private WindowWidget _searchButton;
    [SerializeField]
    private GameObject _clientPrefab;
    private UIScrollView _clientScrollView;
    private GameObject _clientParent;
    private UIGrid _clientGrid;
    private TweenPosition _searchTween;
    private WindowWidget _closeButton;
    private WindowWidget _windowButton;
    private UIInput _searchInput;
    private GameObject _reminder;
    private UITexture _wordsTexture;
    [SerializeField]
    private Texture2D _ChineseWords;
    [SerializeField]
    private Texture2D _EnglishWords;

    private bool _isSearchShow;
    private List<GuestItemModel> _allGuests;
    private List<GuestItemModel> _currentGuests;
    public UIScrollView ClientsScrollView
    {
        get { return _clientScrollView; }
        set { _clientScrollView = value; }
    }
    /// <summary>
    /// Carries the deletion message across the asynchronous reload so that DeleteGuestAction can
    /// show it afterwards.
    /// </summary>
    private string _popuMes;
    /// <summary>
    /// The row currently swiped open. DragDropItem sets it when a row opens and closes it when
    /// another row is dragged.
    /// </summary>
    private DragDropItem _leftClient;
    public DragDropItem LeftClient
    {
        get { return _leftClient; }
        set { _leftClient = value; }
    }

    protected override void SetWindowID()
    {
        ID = WindowID.WindowID_Client;
    }

    protected override void InitWindowOnAwake()
    {
        base.InitWindowOnAwake();
        Instance = this;
        Type = WindowType.Normal;
    }

    private void Start()
    {
        ModelManager.onLogoutEvent += OnCloseWindow;
        // The widgets must be found before InitGuests, because its completion uses _clientParent,
        // _reminder, _clientGrid and _clientScrollView.
        InitWidgets();
        InitGuests();
    }

    /// <summary>
    /// 初始化组件
    /// </summary>
    private void InitWidgets()
    {
        _backButton = GetWidget("Back_Button");
        if (_backButton != null)
        {
            _backButton.OnMouseClick = OnBackButtonClick;
        }
        _addButton = GetWidget("AddClient_Button");
        if (_addButton != null)
        {
            _addButton.OnMouseClick = OnAddButtonClick;
        }
        _searchButton = GetWidget("Search_Button");
        if (_searchButton != null)
        {
            _searchButton.OnMouseClick = OnSearchButtonClick;
        }
        _windowButton = GetWidget("Window_Button");
        if (_windowButton != null)
        {
            _windowButton.OnMouseClick = OnWindowButtonClick;
            // The window button starts hidden and is shown only while the search panel is open.
            // Clicking it closes the search the same way the close button does.
            _windowButton.gameObject.SetActive(false);
        }
        _closeButton = GetWidget("Close_Button");
        if (_closeButton != null)
        {
            _closeButton.OnMouseClick = OnCloseButtonClick;
        }
        _searchInput = GameUtility.FindChild(transform, "Search_Input").GetComponent<UIInput>();
        if (_searchInput != null)
        {
            // onChange calls OnSearch on every edit, so each keystroke starts a fresh guest fetch.
            EventDelegate.Add(_searchInput.onChange, OnSearch);
        }
        _searchTween = GameUtility.FindChild(transform, "Search_Container").GetComponent<TweenPosition>();

        _clientScrollView = GameUtility.FindChild(transform, "Client_ScrollView").GetComponent<UIScrollView>();
        _clientParent = GameUtility.FindChild(transform, "Client_Grid");
        _clientGrid = _clientParent.GetComponent<UIGrid>();

        _reminder = GameUtility.FindChild(transform, "Reminder");
        _wordsTexture = GameUtility.FindChild(_reminder.transform, "Words_Texture").GetComponent<UITexture>();
        // The texture is chosen before MakePixelPerfect so the widget is sized to the chosen
        // picture. The reminder then stays hidden until a load finds no guests.
        SetWords();
        _wordsTexture.MakePixelPerfect();
        _reminder.SetActive(false);
    }

	/// <summary>
	/// 设置文字显示
	/// </summary>
	private void SetWords()
	{
		// Only Chinese and English are matched. Any other language leaves the widget's existing
		// texture in place.
		switch (Global.CurrentLanguage)
		{
		case "Chinese":
			_wordsTexture.mainTexture = _ChineseWords;
			break;
		case "English":
			_wordsTexture.mainTexture = _EnglishWords;
			break;
		}
	}

    private void Update()
    {
        // Enter or Return closes the search on any frame, even when it is not open. This still
        // plays the tween in reverse and checks the add button again.
        if (Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Return))
        {
            OnCloseButtonClick(_closeButton);
        }
    }

    /// <summary>
    /// 后退按键单击回调
    /// </summary>
    /// <param name="eventObj"></param>
    private void OnBackButtonClick(WindowWidget eventObj)
    {
        WindowManager.Instance.CloseWindow(WindowID.WindowID_Client);
        WindowManager.Instance.CreatWindow(WindowID.WindowID_Home);
    }

    /// <summary>
    /// 添加按键单击回调
    /// </summary>
    /// <param name="eventObj"></param>
    private void OnAddButtonClick(WindowWidget eventObj)
    {
        // The reminder comes back only if a later load finds no guests while the search is closed.
        if (_reminder.activeSelf)
        {
            _reminder.SetActive(false);
        }

        WindowManager.Instance.CreatWindow(WindowID.WindowID_NewClient);
    }

    /// <summary>
    /// 删除回调
    /// </summary>
    /// <param name="message"></param>
    public void DeleteGuest(string message)
    {
        _popuMes = message;
        // The toast waits for DeleteGuestAction, so it appears after the list is rebuilt and only
        // if the reload succeeds.
        InitGuests(DeleteGuestAction);
    }

    /// <summary>
    /// 删除回调
    /// </summary>
    private void DeleteGuestAction()
    {
        PopupsManager.ShowToastShortTime(_popuMes);
    }

    /// <summary>
    /// 搜索按键单击回调
    /// </summary>
    /// <param name="eventObj"></param>
    private void OnSearchButtonClick(WindowWidget eventObj)
    {
        _searchTween.PlayForward();
        _windowButton.gameObject.SetActive(true);
        _isSearchShow = true;
    }

    /// <summary>
    /// 输入字段响应事件
    /// </summary>
    private void OnSearch()
    {
        // A value of exactly a newline is ignored. Any other value, including empty, starts a
        // search.
        if (_searchInput.value.Equals("\n"))
        {
            return;
        }

        List<GuestItemModel> guestList = new List<GuestItemModel>();
        ModelInfo.GetGuest((KeyValuePair<bool, GuestResponseModel> guestsKV) =>
        {
            if (guestsKV.Key)
            {
                // The input is read when the response arrives. All-digit input matches as a
                // substring of guest_mobile, so 138 keeps 13812345678; anything else matches
                // guest_name case-insensitively. Empty input is not all digits, and every name
                // contains the empty string, so it keeps every guest.
                Regex intRegex = new Regex("^\\d+$");
                if (intRegex.IsMatch(_searchInput.value))
                {
                    for (int i = 0, count = guestsKV.Value.list == null ? 0 : guestsKV.Value.list.Count; i < count; i++)
                    {
                        if (guestsKV.Value.list[i].guest_mobile.Contains(_searchInput.value))
                        {
                            guestList.Add(guestsKV.Value.list[i]);
                        }
                    }
                }
                else
                {
                    for (int i = 0, count = guestsKV.Value.list == null ? 0 : guestsKV.Value.list.Count; i < count; i++)
                    {
                        if (guestsKV.Value.list[i].guest_name.ToLower().Contains(_searchInput.value.ToLower()))
                        {
                            guestList.Add(guestsKV.Value.list[i]);
                        }
                    }
                }

                InstantiateGuestList(guestList);
            }
            else
            {
                if (guestsKV.Value != null)
                {
                    PopupsManager.ShowToastShortTime(guestsKV.Value.errmsg);
                }
            }
        }, false);
    }

    /// <summary>
    /// 初始化图块
    /// </summary>
    /// <param name="callback"></param>
    public void InitGuests(Action callback = null)
    {
        // Rows and _allGuests are replaced only when the response carries a list, so a null list
        // leaves the old rows. callback runs only on success, so the deletion and new-client
        // toasts are skipped when the reload fails.
        ModelInfo.GetGuest((KeyValuePair<bool, GuestResponseModel> guestKV) =>
        {
            if (guestKV.Key)
            {
                if (guestKV.Value.list != null)
                {
                    InstantiateGuestList(guestKV.Value.list);
                    _allGuests = guestKV.Value.list;
                }

                if (callback != null)
                {
                    callback();
                }
            }
            else
            {
                if (guestKV.Value != null)
                {
                    PopupsManager.ShowToastShortTime(guestKV.Value.errmsg);
                }
            }
        }, false);
    }

    /// <summary>
    /// 绘制图块
    /// </summary>
    /// <param name="guestList"></param>
    private void InstantiateGuestList(List<GuestItemModel> guestList)
    {
        _currentGuests = guestList;
        int count = guestList.Count;

        // Each row gets its guest by index and is forced into left-swipe mode. CompleteAction runs
        // in the completion callback given to InstantiatePrefabList.
        GameUtility.InstantiatePrefabList(count, _clientParent.transform, _clientPrefab, (GameObject go, int index) =>
        {
            ClientItem ci = go.GetComponent<ClientItem>();
            ci.Guest = guestList[index];
            ci.GetComponent<DragDropItem>().RighDrag = false;
        }, () =>
        {
            CompleteAction();
        });
    }

    /// <summary>
    /// 实例化客户结束回调
    /// </summary>
    private void CompleteAction()
    {
        // With the search closed, an empty result swaps the grid for the reminder. With the search
        // open, it only shows a toast and leaves the grid's active state unchanged. The grid is
        // repositioned and the scroll view reset in every case.
        if(_currentGuests.Count <= 0)
        {
            if (!_isSearchShow)
            {
                _clientParent.gameObject.SetActive(false);
                _reminder.SetActive(true);
            }
            else
            {
                PopupsManager.ShowToastShortTime(Configuration.Prompts[PromptID.SearchCustomerNone]);
            }
        }
        else
        {
            _clientParent.gameObject.SetActive(true);
        }

        _clientGrid.repositionNow = true;
        _clientScrollView.ResetPosition();
    }

    /// <summary>
    /// 关闭按键单击回调
    /// </summary>
    /// <param name="eventObj"></param>
    private void OnCloseButtonClick(WindowWidget eventObj)
    {
        _searchTween.PlayReverse();
        _windowButton.gameObject.SetActive(false);
        _isSearchShow = false;
        InitSearchResultPage();
    }

    /// <summary>
    /// 初始化搜索结果页面
    /// </summary>
    private void InitSearchResultPage()
    {
        // The add button is hidden while a filtered list is shown, judged by count only. A filter
        // that matches every guest counts as unfiltered, and so does a list not loaded yet.
        if (_currentGuests != null && _allGuests != null && !_currentGuests.Count.Equals(_allGuests.Count))
        {
            _addButton.gameObject.SetActive(false);
        }
        else
        {
            _addButton.gameObject.SetActive(true);
            return;
        }
    }

    private void OnWindowButtonClick(WindowWidget eventObj)
    {
        OnCloseButtonClick(_closeButton);
    }

    /// <summary>
    /// 关闭页面
    /// </summary>
    private void OnCloseWindow()
    {
        WindowManager.Instance.CloseWindow(ID);
    }

    private void OnDestroy()
    {
        // Removes the handler added in Start, so a logout after destruction does not call this
        // window.
        ModelManager.onLogoutEvent -= OnCloseWindow;
    }
}
