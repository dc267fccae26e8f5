/*
 * Displays a list tile for either a room scene or a house-type scene, whichever Init method ran
 * last, and fills its thumbnail, labels and status buttons from the model. SetItems fills the tile
 * from the stored model, and ResetItems blanks it with the shared placeholder so a reused tile
 * shows nothing stale. A click makes this tile WindowHome's selected item and unmarks the previous
 * one, then opens, downloads or updates the scene depending on its cache state. Update draws
 * download progress into the loading sprite each frame and switches to the open state at
 * completion. The border colour shows selection.
 */
using UnityEngine;
using com.sytelor;
using UIFrameWork;

public class SceneItem : MonoBehaviour {

    /// <summary>
    /// Widgets wired in the inspector: the thumbnail, the room and house-type info groups with
    /// their labels, the status buttons that SetItemStatus toggles, the loading sprite and the
    /// selection border.
    /// </summary>
    [SerializeField]
    private UITexture _sceneTexture;
    [SerializeField]
    private GameObject _roomInfo;
    [SerializeField]
    private GameObject _panoIcon;
    [SerializeField]
    private UILabel _roomIntroLabel;
    [SerializeField]
    private UILabel _roomSiteLabel;
    [SerializeField]
    private UILabel _roomUseLabel;
    [SerializeField]
    private GameObject _houseTypeInfo;
    [SerializeField]
    private UILabel _favoriteLabel;
    [SerializeField]
    private UILabel _houseTypeIntroLabel;
    [SerializeField]
    private UILabel _houseTypeSiteLabel;
    [SerializeField]
    private GameObject _updateIcon;
    [SerializeField]
    private GameObject _update;
    [SerializeField]
    private GameObject _open;
    [SerializeField]
    private GameObject _download;
    /// <summary>
    /// While this sprite is visible, its fill shows download progress and clicks on the tile are
    /// ignored.
    /// </summary>
    [SerializeField]
    private UISprite _loadingSprite;
    [SerializeField]
    private UISprite _border;
    /// <summary>
    /// Only the model chosen by _isRoom is used; the other can still hold a model from an earlier
    /// Init.
    /// </summary>
    private RoomSceneItemModel _roomScene;
    private HouseSceneItemModel _houseScene;
    private bool _isRoom;
    /// <summary>
    /// The download callbacks write progress, and Update reads it while _isLoading is false.
    /// _isLoading marks a download that was already running when the status was set.
    /// </summary>
    private float progress;
    private bool _isLoading;
    private Color32 _activeColor = new Color32(0xcc, 0x21, 0x27, 0xff);
    private Color32 _inActiveColor = new Color32(0xff, 0xff, 0xff, 0xff);
    /// <summary>
    /// Some paths write this backing field directly and then call SwitchColor, which matches what
    /// the setter does.
    /// </summary>
    private bool _mValue;
    public bool Value
    {
        get { return _mValue; }
        set { _mValue = value; SwitchColor(_mValue); }
    }


    void Awake()
    {
        // Assigning onClick on this GameObject's NGUI listener routes every click on the tile to
        // OnSceneButtonClick and replaces any earlier handler.
        UIEventListener.Get(gameObject).onClick = OnSceneButtonClick;
    }

    /// <summary>
    /// With loadThumb false the tile is only cleared, and SetItems must be called later to fill it
    /// from the room.
    /// </summary>
    public void InitRoomScene(RoomSceneItemModel room, bool loadThumb = false)
    {
        _roomScene = room;
        _isRoom = true;
        if (loadThumb)
            SetItems();
        else
            ResetItems();
    }

    public void InitHouseTypeScene(HouseSceneItemModel house, bool loadThumb = false)
    {
        _houseScene = house;
        _isRoom = false;
        // SetHouseScene replaces the texture only when a thumbnail arrives, so the placeholder
        // goes on first to keep a reused tile from showing its old picture.
        _sceneTexture.mainTexture = Global.Thumbnail;
        if (loadThumb)
        {
            SetItems();
        }
        else
        {
            ResetItems();
        }
    }

    /// <summary>
    /// Shows the info group for the current mode, hides the other one and blanks its labels. The
    /// status buttons and the border are left unchanged.
    /// </summary>
    private void ResetItems()
    {
        _sceneTexture.mainTexture = Global.Thumbnail;
        if (_isRoom)
        {
            if (_houseTypeInfo.activeSelf)
                _houseTypeInfo.SetActive(false);
            if (!_roomInfo.activeSelf)
                _roomInfo.SetActive(true);

            _roomSiteLabel.text = string.Empty;
            _roomIntroLabel.text = string.Empty;
            _roomUseLabel.text = string.Empty;
        }
        else
        {
            if (_roomInfo.activeSelf)
                _roomInfo.SetActive(false);
            if (!_houseTypeInfo.activeSelf)
                _houseTypeInfo.SetActive(true);

            _houseTypeIntroLabel.text = null;
            _houseTypeSiteLabel.text = null;
            _favoriteLabel.text = null;
        }
    }
    /// <summary>
    /// Does nothing when the model for the current mode is null.
    /// </summary>
    public void SetItems()
    {
        if (_isRoom)
        {
            if (_roomScene == null)
            {
                return;
            }
            SetRoomScene();
        }
        else
        {
            if (_houseScene == null)
            {
                return;
            }
            SetHouseScene();
        }
    }

    private void SetRoomScene()
    {
        if (_houseTypeInfo.activeSelf)
        {
            _houseTypeInfo.SetActive(false);
        }
        if (!_roomInfo.activeSelf)
        {
            _roomInfo.SetActive(true);
        }
        // The pano icon follows the room's is_pano flag each time the tile is filled.
        _panoIcon.SetActive(_roomScene.is_pano);
        _roomScene.GetThumbnail(tex => {
            if (tex != null)
            {
                _sceneTexture.mainTexture = tex;
                return;
            }
            // When there is no thumbnail, the placeholder replaces a reused tile's previous picture,
            // and the display name is logged.
            _sceneTexture.mainTexture = Global.Thumbnail;
            _roomScene.GetDisplayName(st => 
            {
                Debug.Log(st);
            });
        });

        // A separate display-name request fills the intro label whether or not a thumbnail exists.
        _roomScene.GetDisplayName(str =>
        {
            _roomIntroLabel.text = str;
        });

        _roomSiteLabel.text = _roomScene.GetName();
        // The text is the Use prompt, the raw use_num and the UseUnit prompt joined together. For
        // example, a use_num of 12 puts "12" between the two prompts.
        _roomUseLabel.text = Configuration.Prompts[PromptID.Use] + _roomScene.use_num + Configuration.Prompts[PromptID.UseUnit];
        // The status is picked in order: not downloaded and downloading gives Caching, not
        // downloaded otherwise gives Uncached, downloaded with no update gives Cached, and
        // downloaded with an update gives Update.
        if (!_roomScene.IsDownloaded())
        {
            if (_roomScene.IsDownloading())
            {
                SetItemStatus(CachedStatus.Caching);
            }
            else
            {
                SetItemStatus(CachedStatus.Uncached);
            }
        }
        else if (!_roomScene.HasUpdate())
        {
            SetItemStatus(CachedStatus.Cached);
        }
        else
        {
            SetItemStatus(CachedStatus.Update);
        }
        // Highlights this tile when its room is WindowHome's current room and the selected item
        // reports false. It writes _mValue directly and does not change CurSceneItem.
        if (WindowHome.Instance.CurrentRoomScene==_roomScene && !WindowHome.Instance.CurSceneItem.Value)
        {
            _mValue = true;
            SwitchColor(true);
        }
    }

    private void SetHouseScene()
    {
        if (_roomInfo.activeSelf)
        {
            _roomInfo.SetActive(false);
        }
        if (!_houseTypeInfo.activeSelf)
        {
            _houseTypeInfo.SetActive(true);
        }

        _houseScene.GetThumbnail(tex => {
            if(tex!=null)
                _sceneTexture.mainTexture = tex;
        });

        _houseTypeSiteLabel.text = _houseScene.GetName();
        _houseScene.GetDisplayName(str =>
        {
            _houseTypeIntroLabel.text = str;
        });

        // The favourite label shows the usage count reported by the house.
        _houseScene.UsageCount(num =>
        {
            _favoriteLabel.text = num.ToString();
        });

        // For houses the download state comes back through callbacks, so the status is set
        // whenever they answer, possibly after the selection check below.
        _houseScene.IsDownloaded(isLoad =>
        {
            if (!isLoad)
            {
                if (_houseScene.IsDownloading())
                {
                    SetItemStatus(CachedStatus.Caching);
                }
                else
                {
                    SetItemStatus(CachedStatus.Uncached);
                }
            }
            else
            {
                _houseScene.HasUpdate(hasUpdate =>
                {
                    if (!hasUpdate)
                    {
                        SetItemStatus(CachedStatus.Cached);
                    }
                    else
                    {
                        SetItemStatus(CachedStatus.Update);
                    }
                });
            }
        });
        if (WindowHome.Instance.CurHouse == _houseScene && !WindowHome.Instance.CurSceneItem.Value)
        {
            _mValue = true;
            SwitchColor(true);
        }
    }

    /// <summary>
    /// Each case shows only one of the download, open and update buttons, and the loading sprite
    /// appears only for Caching. Any other value leaves the widgets as they were.
    /// </summary>
    private void SetItemStatus(CachedStatus status)
    {
        switch (status)
        {
            case CachedStatus.Uncached:
                _download.SetActive(true);
                _update.SetActive(false);
                _open.SetActive(false);
                _updateIcon.SetActive(false);
                _loadingSprite.gameObject.SetActive(false);
                break;
            case CachedStatus.Caching:
                // Setting _isLoading makes Update poll the model's own progress instead of the
                // progress field.
                _isLoading = true;
                _download.SetActive(false);
                _update.SetActive(false);
                _open.SetActive(false);
                _updateIcon.SetActive(false);
                _loadingSprite.gameObject.SetActive(true);
                // The Caching state reads progress from the room or the house that this tile shows.
                progress = _isRoom ? _roomScene.GetDownloadProgress() : _houseScene.GetDownloadProgress();
                break;
            case CachedStatus.Cached:
                _open.SetActive(true);
                _download.SetActive(false);
                _update.SetActive(false);
                _updateIcon.SetActive(false);
                _loadingSprite.gameObject.SetActive(false);
                break;
            case CachedStatus.Update:
                _open.SetActive(false);
                _download.SetActive(false);
                _update.SetActive(true);
                _updateIcon.SetActive(true);
                _loadingSprite.gameObject.SetActive(false);
                break;
            default:
                break;
        }
    }
    private void OnSceneButtonClick(GameObject eventObj)
    {
        // In NGUI a touch ID of -2 is the right mouse button, so right-clicks do nothing.
        if (UICamera.currentTouchID == -2)
        {
            return;
        }
        // A visible loading sprite means a download is running for this tile, and clicks stay
        // blocked until Update hides the sprite.
        if (_loadingSprite.gameObject.activeSelf)
        {
            return;
        }
        // The previous selection is cleared through its Value setter, which also resets its border
        // colour.
        if (WindowHome.Instance.CurSceneItem!=null && WindowHome.Instance.CurSceneItem!=this)
        {
            WindowHome.Instance.CurSceneItem.Value = false;
        }
        WindowHome.Instance.CurSceneItem = this;
        _mValue = true;
        SwitchColor(true);
        if (_isRoom)
        {
            OnRoomSceneButtonClick();
        }
        else
        {
            OnHouseSceneButtonClick();
        }
    }

    private void OnRoomSceneButtonClick()
    {
        // The current room is recorded before branching, so WindowHome knows it even when the
        // click only starts a download.
        WindowHome.Instance.CurrentRoomScene = _roomScene;
        if (!_roomScene.IsDownloaded())
        {
            _download.SetActive(false);
            DownloadScene();
        }
        else if (!_roomScene.HasUpdate())
        {
            // Shows the loading popup and black background, then opens the room. The callback
            // closes both, creates the main window and hides home, and the main window receives
            // the room only once hiding has finished.
            PopupsManager.ShowLoading();
            WindowHome.Instance._blackBg.SetActive(true);
            _roomScene.Open(roomObject =>
            {
                PopupsManager.Close();
                WindowHome.Instance._blackBg.SetActive(false);
                WindowManager.Instance.CreatWindow(WindowID.WindowID_Main);
                WindowManager.Instance.HideWindow(WindowID.WindowID_Home, delegate()
                    {
                        WindowMain.Instance.CurrentRoomScene = _roomScene;
                    }
                );
            });
        }
        else
        {
            // For an update, the update button and icon are hidden and the scene is downloaded
            // again.
            _update.SetActive(false);
            _updateIcon.SetActive(false);
            DownloadScene();
        }
    }
    /// <summary>
    /// Mirrors the room click, except that the cache checks answer through callbacks and a current
    /// house opens the house-type window.
    /// </summary>
    private void OnHouseSceneButtonClick()
    {
        WindowHome.Instance.CurHouse = _houseScene;
        _houseScene.IsDownloaded(isLoad=>
        {
            if (!isLoad)
            {
                _download.SetActive(false);
                DownloadScene();
            }
            else
            {
                _houseScene.HasUpdate(hasUpdate=>
                {
                    if (!hasUpdate)
                    {
                        PopupsManager.ShowLoading();
                        WindowHome.Instance.CurHouse = _houseScene;
                        WindowManager.Instance.CreatWindow(WindowID.WindowID_HouseType);
                    }
                    else
                    {
                        _update.SetActive(false);
                        _updateIcon.SetActive(false);
                        DownloadScene();
                    }
                });
            }
        });
    }

    
    /// <summary>
    /// Shows the loading sprite and starts the model's download, and each progress callback stores
    /// its value for Update to draw.
    /// </summary>
    private void DownloadScene()
    {
        _loadingSprite.gameObject.SetActive(true);
        if (_isRoom)
        {
            _roomScene.Download(f=>
            {
                progress = f;
            });
        }
        else
        {
            _houseScene.Download(f => 
            {
                progress = f;
            });
        }
    }

    void Update()
    {
        // Nothing happens unless the loading sprite is visible, so a tile with no download does no
        // per-frame work.
        if (_loadingSprite.gameObject.activeSelf)
        {
            if (_isLoading)
            {
            	// Downloads that were found already running read progress directly from the room or
            	// house; downloads started on this tile use the progress value stored from the callback.
            	_loadingSprite.fillAmount = _isRoom ? _roomScene.GetDownloadProgress() : _houseScene.GetDownloadProgress();
            }
            else 
            {
                _loadingSprite.fillAmount = progress;
            }
            // Completion means a fill of exactly 1 or above 0.999999. At that point the open
            // button is shown, the fill and progress go back to 0 and the sprite is hidden.
            if (_loadingSprite.fillAmount == 1 || _loadingSprite.fillAmount>0.999999f)
            {
                _open.SetActive(true);
                _loadingSprite.fillAmount = 0;
                this.progress = 0;
                _loadingSprite.gameObject.SetActive(false);
                if (_isLoading)
                {
                    _isLoading = false;
                }
            }
        }
    }

    /// <summary>
    /// The border takes _activeColor when selected and _inActiveColor otherwise.
    /// </summary>
    private void SwitchColor(bool active)
    {
        if (active)
            _border.color = _activeColor;
        else
            _border.color = _inActiveColor;
    }

    /// <summary>
    /// Refreshes only the usage count and thumbnail, not the names or status. Here a null thumbnail
    /// restores the placeholder in both modes.
    /// </summary>
    public void RefreshUseLabel()
    {
        if (_isRoom)
        {
            _roomUseLabel.text = Configuration.Prompts[PromptID.Use] + _roomScene.use_num.ToString() + Configuration.Prompts[PromptID.UseUnit];
            _roomScene.GetThumbnail(tex =>
            {
                if (tex != null)
                    _sceneTexture.mainTexture = tex;
                else
                    _sceneTexture.mainTexture = Global.Thumbnail;
            });
        }
        else
        {
            _houseScene.UsageCount(num =>
            {
                _favoriteLabel.text = num.ToString();
            });
            _houseScene.GetThumbnail(tex =>
            {
                if (tex != null)
                    _sceneTexture.mainTexture = tex;
                else
                    _sceneTexture.mainTexture = Global.Thumbnail;
            });
        }
    }
}
