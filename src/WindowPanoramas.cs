/*
 * Lists the account's panoramas in a recycling scroll view and filters them by room type, style
 * and search text. Start builds the room and style filter grids from ModelInfo, reads the account
 * capacity, then loads the list. Every later reload goes through InitPanoramas, which asks
 * ModelManager for panoramas matching the three filter fields and rebinds the wrap content. Delete
 * mode is held only by whether the cancel-delete button is visible, and SetDeleteStatus pushes it
 * to each PanoramaItem child. The window closes itself on logout, and its back button returns to
 * LastWindowID.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

using UIFrameWork;

using com.sytelor;

public class WindowPanoramas : UIFrameWork.BaseWindow
{
    /// <summary>
    /// Set in InitWindowOnAwake, so it points at whichever instance woke last.
    /// </summary>
    public static WindowPanoramas    Instance;

    [SerializeField]
    private MultipleWrapContent      _panoramaContent     = null;
    
    private WindowWidget             _backButton          = null;
    private UILabel                  _capacityLabel       = null;
    private WindowWidget             _addButton           = null;
    private WindowWidget             _siftButton          = null;
    private UIInput                  _searchInput         = null;
    private WindowWidget             _deleteButton        = null;
    private WindowWidget             _windowButton        = null;
    private WindowWidget             _cancelDeleteButton  = null;
    private TweenPosition            _searchTween         = null;
    private WindowWidget             _searchCanelButton   = null;
    private TweenPosition            _siftTween           = null;
    private UITable                  _siftTable           = null;
    private GameObject               _spaceParent         = null;
    private GameObject               _styleParent         = null;
    private GameObject               _siftPrefab          = null;
    
    /// <summary>
    /// Holds the latest filtered result. InitializeItem indexes into it, so it must be the same
    /// list the wrap content was given.
    /// </summary>
    private List<PanoramaItemModel>  _curPanoramaList     = null;
    private SiftToggle               _curRoomToggle       = null;
    private SiftToggle               _curStyleToggle      = null;
    /// <summary>
    /// These filter values go with every reload. The ids start as "1" until a toggle setter changes
    /// them, and the search text starts empty.
    /// </summary>
    private string                   _curRoomTypeId       = "1";
    private string                   _curStyleId          = "1";
    private string                   _curString           = string.Empty;

    private PanoramaItem             _curPanoramaToggle   = null;
    private PanoramaItemModel        _curPanorama         = null;
    
    private PanoramaItem[]           _panoramaItems       = null;
    
    public  List<PanoramaItemModel>  CurPanoramaList      { get { return _curPanoramaList; }   set { _curPanoramaList = value; } }  
    /// <summary>
    /// The setter also copies the toggle's id into the filter field that the next InitPanoramas
    /// call sends. A null value throws when its id is read.
    /// </summary>
    public  SiftToggle               CurRoomToggle        { get { return _curRoomToggle; }     set { _curRoomToggle = value; _curRoomTypeId = value.RoomType.id; } }
    public  SiftToggle               CurStyleToggle       { get { return _curStyleToggle; }    set { _curStyleToggle = value; _curStyleId = value.Style.id; } }  
    public  PanoramaItem             CurPanoramaToggle    { get { return _curPanoramaToggle; }  set { _curPanoramaToggle = value; } }  
    public  PanoramaItemModel        CurPanorama          { get { return _curPanorama; }       set { _curPanorama = value; } }  
    /// <summary>
    /// Collects the PanoramaItem children on first read and keeps that array afterwards.
    /// </summary>
    public  PanoramaItem[]           PanoramaItems        { get { if (_panoramaItems == null) { _panoramaItems = _panoramaContent.GetComponentsInChildren<PanoramaItem>(); } return _panoramaItems; } }  
    /// <summary>
    /// True exactly while the cancel-delete button is active; no separate flag exists.
    /// </summary>
    public  bool                     isDeleteStatus       { get { return _cancelDeleteButton.gameObject.activeSelf; } }

    /// <summary>
    /// OnBackButtonClick reads this to decide which window to reopen.
    /// </summary>
    public  WindowID                 LastWindowID;
    
    /// <summary>
    /// Filled from the stored login info in Start and shown after the slash in the capacity label.
    /// </summary>
    private string                   _totalCapacity       = null;
    private string                   _contactTip          = null;
    private string                   _call                = null;
    private string                   _cancel              = null;
    private string                   _noResult            = null;

    protected override void SetWindowID()
    {
        ID                                        = WindowID.WindowID_Panoramas;
    }

    protected override void InitWindowOnAwake()
    {
        base.InitWindowOnAwake();
        Instance                         = this;
        Type                             = WindowType.Normal;
    }

    void Start()
    {
        // Logout closes this window. OnDestroy removes the handler again.
        ModelManager.onLogoutEvent += OnCloseWindow;

        // Order matters: widgets must exist before the filter grids and list use them, and
        // _totalCapacity is read before InitPanoramas(true) builds the capacity text.
        InitWidgets();
        InitSift();
        _totalCapacity                            = LoginInfo.Read().PanoramaCount;
        InitPanoramas(true);
    }

    void InitWidgets()
    {
        // Back_Button
        _backButton                               = GetWidget("Back_Button");
        if (_backButton != null)
        {
            _backButton.OnMouseClick              = OnBackButtonClick;
        }
        // Capacity_Label
        _capacityLabel                            = GameUtility.FindChild(transform, "Capacity_Label").GetComponent<UILabel>();
        // Add_Button
        _addButton                                = GetWidget("Add_Button");
        if (_addButton != null)
        {
            _addButton.OnMouseClick               = OnAddButtonClick;
        }
        // Sift_Button
        _siftButton                               = GetWidget("Sift_Button");
        if (_siftButton != null)
        {
            _siftButton.OnMouseClick              = OnSiftButtonClick;
        }
        // DeletePanorama_Button
        _deleteButton                             = GetWidget("DeletePanorama_Button");
        if (_deleteButton != null)
        {
            _deleteButton.OnMouseClick            = OnDeleteButtonClick;
        }
        // Window_Button
        _windowButton                             = GetWidget("Window_Button");
        if (_windowButton != null)
        {
            _windowButton.OnMouseClick            = OnWindowButtonClick;
            // The full-screen window button starts hidden. It is shown only while the filter panel
            // is open, and a click on it closes the panel.
            _windowButton.gameObject.SetActive(false);
        }
        // CancelDelete_Button
        _cancelDeleteButton                       = GetWidget("CancelDelete_Button");
        if (_cancelDeleteButton != null)
        {
            _cancelDeleteButton.OnMouseClick      = OnCancelDeleteButtonClick;
        }
        // Search_Input
        _searchInput                              = GameUtility.FindChild(transform, "Search_Input").GetComponent<UIInput>();
        if (_searchInput != null)
        {
            // Selecting or leaving the field drives the search-bar slide. Every text change reruns
            // the search through OnSearch.
            UIEventListener.Get(_searchInput.gameObject).onSelect = this.SearchInputSelectStatus;
            EventDelegate.Add(_searchInput.onChange, OnSearch);
        }
        // Search_Tween
        _searchTween                              = _searchInput.GetComponentInChildren<TweenPosition>();
        // Cancel_Button
        _searchCanelButton                        = GetWidget("Cancel_Button");
        if (_searchCanelButton != null)
        {
            _searchCanelButton.OnMouseClick       = OnSearchCanelButtonClick;
        }        
        // Sift_Tween
        _siftTween                                = GameUtility.FindChild(transform, "Siftground").GetComponent<TweenPosition>();
        _siftTable                                = GameUtility.FindChild(_siftTween.transform, "Sift_Table").GetComponent<UITable>();
        // Spaces_Parent
        _spaceParent                              = GameUtility.FindChild(transform, "Space_Parent");
        // Styles_Parent
        _styleParent                              = GameUtility.FindChild(transform, "Style_Parent");
    }

    void InitSift()
    {
        // One sift prefab is loaded and shared by both filter grids.
        string prefabPath = WindowResourceDefine.ItemDir + WindowResourceDefine.itemPath[ItemID.ItenID_Sift];
        GameObject siftPrefab = Resources.Load<GameObject>(prefabPath);
        InitRoomSift(siftPrefab);
        InitStyleSift(siftPrefab);
    }

    void InitStyleSift(GameObject prefab)
    {
        // The callback runs once style data arrives. On success it creates one SiftToggle per
        // style and selects the first. On failure with a response it shows the error message.
        ModelInfo.GetStyleType((stylesKV) =>
        {
            if (stylesKV.Key)
            {
                List<StyleTypeItemModel> styles = stylesKV.Value.list;
                GameUtility.InstantiatePrefabList(styles.Count, _styleParent.transform, prefab,
                (GameObject obj, int index) =>
                {
                     SiftToggle toggle = obj.GetComponent<SiftToggle>();
                     toggle.Style = styles[index];
                     SetButtonPosition(obj.transform, index);
                     if (index == 0)
                     {
                         toggle.Value = true;
                         // The field is set directly, not through CurStyleToggle, so _curStyleId
                         // keeps its value here.
                         _curStyleToggle = toggle;
                     }
                     else
                     {
                         toggle.Value = false;
                     }
                },
                null);
            }
            else if(stylesKV.Value != null)
            {
                PopupsManager.ShowToastShortTime(stylesKV.Value.errmsg);
            }
            // The style grid is squashed to zero height whether or not loading succeeded.
            _styleParent.transform.localScale = new Vector3(1, 0, 1);
        }, false);
    }

    void InitRoomSift(GameObject prefab)
    {
        // Same flow as the style grid, built from room types. Only this branch also asks the sift
        // table to reposition.
        ModelInfo.GetRoomType((roomsKV) =>
        {
            if (roomsKV.Key)
            {
                List<RoomTypeItemModel> rooms = roomsKV.Value.list;
                GameUtility.InstantiatePrefabList(rooms.Count, _spaceParent.transform, prefab,
                (GameObject obj, int index) =>
                {
                     SiftToggle toggle = obj.GetComponent<SiftToggle>();
                     toggle.RoomType = rooms[index];
                     SetButtonPosition(obj.transform, index);
                     if (index == 0)
                     {
                         toggle.Value = true;
                         // The field is set directly, so _curRoomTypeId is not updated from this
                         // toggle.
                         _curRoomToggle = toggle;
                     }
                     else
                     {
                         toggle.Value = false;
                     }
                },
                null);
                _siftTable.repositionNow = true;
            }
            else if(roomsKV.Value != null)
            {
                PopupsManager.ShowToastShortTime(roomsKV.Value.errmsg);
            }
            // Like the style grid, the room grid ends at zero height in both outcomes.
            _spaceParent.transform.localScale = new Vector3(1, 0, 1);
        }, false);
    }

    /// <summary>
    /// refrsh controls whether the capacity label is updated; it counts all the account's
    /// panoramas, so a filtered count never replaces the saved total.
    /// </summary>
    public void InitPanoramas(bool refrsh, Action callback = null)
    {
        ModelManager.GetPanoramas((panoramas) =>
        {
            _curPanoramaList    = panoramas;
            // With no panoramas, both delete controls are hidden because there is nothing to
            // delete; with some, the delete button shows again unless delete mode is on.
            _deleteButton.gameObject.SetActive(panoramas.Count > 0 && !isDeleteStatus);
            if(panoramas.Count <= 0)
            {
                if (_cancelDeleteButton.gameObject.activeSelf)
                {
                    _cancelDeleteButton.gameObject.SetActive(false);
                }
            }
            if (refrsh)
            {
                // This second query uses the "1","1" ids with no search text, so it does not
                // depend on the current filter. For example, 7 results and a total of "20" give "7
                // / 20".
                ModelManager.GetPanoramas((all) => _capacityLabel.text = all.Count + " / " + _totalCapacity, "1", "1");
            }
            // The callback is handed to InitializePanoramas. OnSearch passes one that shows the
            // no-result prompt.
            InsPanoramas(panoramas, callback);
        }, _curRoomTypeId, _curStyleId, _curString);
    }

    void InsPanoramas(List<PanoramaItemModel> panoramas, Action callback = null)
    {
        // The index range comes from the list size: 5 panoramas give minIndex -5 and maxIndex 0.
        _panoramaContent.minIndex                 = -_curPanoramaList.Count;
        _panoramaContent.maxIndex                 = 0;
        _panoramaContent.InitializePanoramas(panoramas, callback);
        _panoramaContent.onInitializeItem         = InitializeItem;
    }

    void InitializeItem(Transform go, int realIndex)
    {
        // The wrap content's realIndex is used directly as the position in _curPanoramaList.
        go.GetComponent<PanoramaItem>().Panorama = _curPanoramaList[realIndex];
    }

    void OnBackButtonClick(WindowWidget eventObj)
    {
        // This window closes before the previous one is created. Going back to the main window
        // also reactivates the room root object.
        Singleton<WindowManager>.Instance.CloseWindow(ID);
        Singleton<WindowManager>.Instance.CreatWindow(LastWindowID);
        if(LastWindowID == WindowID.WindowID_Main)
        {
            AppConfig.RoomRoot.gameObject.SetActive(true);
        }
    }

    void OnAddButtonClick(WindowWidget eventObj)
    {
        Debug.Log("dddddddd");

        // The confirm action dials the fixed number, then on Android or iPhone sets the confirm
        // dialog's background width to 500.
        PopupsManager.ShowConfirm(Configuration.Prompts[PromptID.ReminderPanoramaPosBuy], Configuration.Prompts[PromptID.Call], Configuration.Prompts[PromptID.Cancel], 
            ()=>{ 
                NativeManager.CallPhone("10000000000");
                if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    GameUtility.FindChild(Global.UIRoot, "ConfirmWithoutTitle").GetComponent<MessageBox>()._SetBackgroundWidth = 500;
                }
            });
    }

    void OnSiftButtonClick(WindowWidget eventObj)
    {
        // Opening the filter panel also shows the window button. OnWindowButtonClick reverses
        // both.
        _windowButton.gameObject.SetActive(true);
        _siftTween.PlayForward();
    }

    void OnWindowButtonClick(WindowWidget eventObj)
    {
        _siftTween.PlayReverse();
        _windowButton.gameObject.SetActive(false);
    }

    void OnDeleteButtonClick(WindowWidget eventObj)
    {
        SetDeleteStatus(true);
    }

    void OnCancelDeleteButtonClick(WindowWidget eventObj)
    {
        SetDeleteStatus(false);
    }


    void SetDeleteStatus(bool isDelete)
    {
        // If the cached array is missing or empty, the PanoramaItem children are collected again.
        // Then each item's delete button is switched to match the mode.
        if (_panoramaItems == null || _panoramaItems.Length <= 0)
        {
            _panoramaItems = _panoramaContent.GetComponentsInChildren<PanoramaItem>();
        }
        for (int i = 0, max = _panoramaItems.Length; i < max; i++)
        {
            _panoramaItems[i].SwitchDeleteButton(isDelete);
        }
        SwitchCancelDeleteButton(isDelete);
    }

    /// <summary>
    /// Exactly one of the delete and cancel-delete buttons is shown after this call. InitPanoramas
    /// can still hide both when the list is empty.
    /// </summary>
    public void SwitchCancelDeleteButton(bool active)
    {
        _cancelDeleteButton.gameObject.SetActive(active);
        if (active)
        {
            _deleteButton.gameObject.SetActive(false);
        }
        else
        {
            _deleteButton.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Only reacts while the search field is empty. Selecting it slides the bar out and shows the
    /// cancel button; leaving it slides the bar back. If the field holds text, the bar stays as it
    /// is.
    /// </summary>
    void SearchInputSelectStatus(GameObject go, bool state)
    {
        if (string.IsNullOrEmpty(_searchInput.value))
        {
            if (state)
            {
                _searchTween.PlayForward();
            }
            else
            {
                _searchTween.PlayReverse();
            }
            _searchCanelButton.gameObject.SetActive(state);
        }
    }

    void OnSearch()
    {
        // 监听回车键
        if (_searchInput.value.Equals("\n"))
        {
            return;
        }
        // The search text becomes the filter. Refresh is off, so the capacity label keeps the
        // unfiltered total.
        _curString = _searchInput.value;
        InitPanoramas(false, () =>
        {
            PopupsManager.ShowToastShortTime(Configuration.Prompts[PromptID.SearchPanoramaNone]);
        });
    }

    void OnSearchCanelButtonClick(WindowWidget eventObj)
    {
        // The tween and cancel button are reset here because SearchInputSelectStatus handles them
        // only while the field is empty. Then the text is cleared and the input submitted.
        _searchTween.PlayReverse();
        _searchCanelButton.gameObject.SetActive(false);
        _searchInput.value = null;
        _searchInput.Submit();
    }

    /// <summary>
    /// Places filter buttons in three columns at x -222, 0 and 222, with rows 125 apart starting at
    /// y -90. For example, index 4 gives column 1, row 4/3 = 1, so it lands at (0, -215).
    /// </summary>
    void SetButtonPosition(Transform tran, int i)
    {
        if (i % 3 == 0)
        {
            tran.localPosition = new Vector3(-222, -Mathf.Ceil(i / 3) * 125f - 90, 0);
        }
        else if (i % 3 == 1)
        {
            tran.localPosition = new Vector3(0, -Mathf.Ceil(i / 3) * 125f - 90, 0);
        }
        else if (i % 3 == 2)
        {
            tran.localPosition = new Vector3(222, -Mathf.Ceil(i / 3) * 125f - 90, 0);
        }
    }

    void OnCloseWindow()
    {
        Singleton<WindowManager>.Instance.CloseWindow(ID);
    }

    void OnDestroy()
    {
        // Removes the handler added in Start, so a destroyed window is not asked to close on a
        // later logout.
        ModelManager.onLogoutEvent -= OnCloseWindow;
    }
}
