/*
 * Describes one room scene and drives its whole life cycle: catalog lookups, thumbnail and
 * asset-bundle caching, opening into the world, and closing or resetting it. Open records the
 * visit, loads the bundle for the current version, then calls InitScene. InitScene parents the
 * instance under AppConfig.RoomRoot, corrects its cameras, replaces shaders and attaches paving
 * components group by group, then restores the saved paving scheme. Close saves that scheme, swaps
 * the cached thumbnail and destroys RoomRoot's first child. Thumbnails are cached in memory under
 * the scene name but on disk under the scene id, and asset files on disk carry a "_v" version
 * suffix that IsDownloaded, HasUpdate, Download and DeleteAssetFromCache all share.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace com.sytelor
{
    /// <summary>
    /// One catalog entry for a room scene; the public fields are filled from the catalog data, and
    /// the private fields hold download state and the camera pose captured while the scene is
    /// opened.
    /// </summary>
    public class RoomSceneItemModel : ItemModel
    {
        /// <summary>
        /// The key for the recent-open record, the analysis upload and the local client files
        /// id.jpg and id.json; it is also what matches the room-scene entries in the client scene
        /// list.
        /// </summary>
        public string id;
        // 所属大空间ID
        public string house_scene_id;
        // 所属的户型分类
        public string room_type_id;
        // 所属的风格分类
        public string style_type_id;
        // 空间名称
        public string name;
        // 空间代码
        public string code;
        // 空间面积
        public string square;
        // 空间小图
        public string small_image_name;
        // 空间离线包名称
        public string asset_name;
        // 空间使用计数
        public string use_num;
        // 空间离线包版本
        public string version;
        // 空间最新上传时间
        public string update_time;
        // 产品编号
        public string product_number;
        // 空间云游屏显示状态
        public bool is_pano;
        // 描述
        public string describe;

        /// <summary>
        /// Set by Download's progress callback; stays at the last reported value after the download
        /// ends and is reset to 0 only when the resource directory lookup fails.
        /// </summary>
        private float _downloadProgress;
        /// <summary>
        /// Goes true as soon as Download is called and back to false on a failed directory lookup
        /// or once reported progress passes 0.99, so a download that stalls below that leaves it
        /// true.
        /// </summary>
        private bool _isDownloading;

        /// <summary>
        /// These three values are captured by InitScene from the scene's main camera after its
        /// settings are corrected but before the 4:3 viewport is applied, and stay at their
        /// defaults until a scene has been initialised.
        /// </summary>
        private Vector3 _mainCameraOrignalPosition;
        private Vector3 _mainCameraOrignalRotation;
        private float _mainCameraOrignalFOV;

        public RoomSceneItemModel()
        {
        }

        public void Speak()
        {
            // Reads the describe text aloud; Open calls this only after the background music has
            // started.
            TTSManager.Speak(describe);
        }

        public void PlayMusic(Action callback = null)
        {
            // The style list arrives asynchronously; nothing happens when the lookup fails, the
            // list is missing or no style matches style_type_id, and in those cases callback is
            // never invoked.
            ModelInfo.GetStyleType((kvp) => {
                if (kvp.Key && kvp.Value != null && kvp.Value.list != null)
                {
                    StyleTypeItemModel owner = kvp.Value.list.Find((item) => { return item.id == style_type_id; });
                    if (owner != null)
                    {
                        owner.GetMusic((clip) => {
                            // The clip is played with the looping flag set, and callback fires
                            // only after a clip has been obtained, which is how Open chains Speak
                            // after the music.
                            Singleton<AudioManager>.Instance.Play(clip, true);

                            if (callback != null)
                            {
                                callback();
                            }
                        });
                    }
                }
            });
        }

        public float GetDownloadProgress()
        {
            return _downloadProgress;
        }

        public bool IsDownloading()
        {
            return _isDownloading;
        }

        public Vector3 GetMainCameraOrignalPosition()
        {
            return _mainCameraOrignalPosition;
        }

        public Vector3 GetMainCameraOrignalRotation()
        {
            return _mainCameraOrignalRotation;
        }

        public float GetMainCameraOrignalFOV()
        {
            return _mainCameraOrignalFOV;
        }

        public int GetRecentOpenTimestamp()
        {
            // Looks up the stored room-scene record by id; a record whose ID is empty or "0"
            // counts as never opened and yields 0.
            SceneModel scene = ClientInfo.FindScene(SceneType.RoomScene, id);
            return !string.IsNullOrEmpty(scene.ID) && scene.ID != "0" ? scene.RecentOpenTimestamp : 0;
        }

        public void SetRecentOpenTimestamp(int timestamp)
        {
            // The room scene is recorded synchronously; the owning house scene gets the same
            // timestamp later, once the asynchronous house scene list arrives.
            ClientInfo.AddScene(new SceneModel(SceneType.RoomScene, id, timestamp));

            // 同时更新所属大空间的最近访问时间
            ModelManager.GetAllHouseScenes((list) => {
                if (list != null)
                {
                    // Matches the parent by house_scene_id; if the list is null or no house scene
                    // matches, only the room record is updated.
                    HouseSceneItemModel owner = list.Find((item) => { return item.id == house_scene_id; });
                    if (owner != null)
                    {
                        ClientInfo.AddScene(new SceneModel(SceneType.HouseScene, owner.id, timestamp));
                    }
                }
            });
        }

        public bool IsSupportVR()
        {
            // Every condition must hold: the scene is a panorama, the device has a gyroscope, the
            // screen is wide, and code does not contain the "wailimian" marker, compared in lower
            // case.
            return is_pano && SystemInfo.supportsGyroscope && ResolutionUtility.IsWideScreen && !code.ToLower().Contains("wailimian");
        }

        public bool IsSupportPanoShare()
        {
            // Same as IsSupportVR minus the device checks, so sharing can be allowed on a device
            // that cannot enter VR.
            return is_pano && !code.ToLower().Contains("wailimian");
        }

        public string GetUpdateTime()
        {
            return DateTimeUtility.ConvertToUniversalTime(update_time);
        }

        public string GetName()
        {
            return name;
        }

        public void GetRoomType(Action<string> callback)
        {
            // Without a callback there is nowhere to deliver the name, so the lookup is skipped.
            if (callback == null) return;

            ModelInfo.GetRoomType((kvp) => {
                if (kvp.Key == false)
                {
                    // A failed lookup is reported as a null name, the same value given when no
                    // room type matches room_type_id.
                    callback(null);
                }
                else
                {
                    RoomTypeItemModel item = kvp.Value.list.Find((roomType) => { return roomType.id == room_type_id; });
                    callback(item == null ? null : item.name);
                }
            });
        }

        public void GetStyleType(Action<string> callback)
        {
            if (callback == null) return;

            ModelInfo.GetStyleType((kvp) => {
                if (kvp.Key == false)
                {
                    // A failed lookup and an unmatched style_type_id both yield null.
                    callback(null);
                }
                else
                {
                    StyleTypeItemModel item = kvp.Value.list.Find((styleType) => { return styleType.id == style_type_id; });
                    callback(item == null ? null : item.name);
                }
            });
        }

        public void GetDisplayName(Action<string> callback)
        {
            if (callback == null) return;

            // The style lookup is nested inside the room lookup, so both lists are present before
            // matching; failure of either reports null and stops.
            ModelInfo.GetRoomType((kvpRoom) => {
                if (kvpRoom.Key == false)
                {
                    callback(null);
                    return;
                }

                ModelInfo.GetStyleType((kvpStyle) => {
                    if (kvpStyle.Key == false)
                    {
                        callback(null);
                        return;
                    }

                    RoomTypeItemModel roomItem = kvpRoom.Value.list.Find((roomType) => { return roomType.id == room_type_id; });
                    StyleTypeItemModel styleItem = kvpStyle.Value.list.Find((styleType) => { return styleType.id == style_type_id; });

                    // Example: square "35", style "Modern", room "Living" gives "35m² - Modern -
                    // Living"; if either name is unmatched only "35m²" is returned.
                    if (styleItem != null && roomItem != null)
                    {
                        callback(string.Format("{0}m² - {1} - {2}", square, styleItem.name, roomItem.name));
                    }
                    else
                    {
                        callback(string.Format("{0}m²", square));
                    }
                });
            });
        }

        public void GetThumbnail(Action<Texture2D> callback)
        {
            // Find on a list of key-value pairs returns a default pair when nothing matches, and
            // its Value is null, so a miss falls through to the disk and network tiers.
            Texture2D tex2D = Singleton<CacheManager>.Instance.RoomSceneThumbnailList.Find((kvp) => { return kvp.Key == name; }).Value;
            if (tex2D != null)
            {
                if (callback != null)
                {
                    callback(tex2D);
                }

                return;
            }

            // The disk copy is named by id while the memory cache is keyed by name; two scenes
            // sharing a name would share one memory entry.
            string filePath = AppConfig.ClientRoomSceneDataDirectory + id + ".jpg";
            if (FileUtility.IsCached(filePath))
            {
                // 从本地加载缩略图
                tex2D = FileUtility.LoadImageFromCache(filePath);
                // The texture is stored after passing through TextureUtility.Setting with clamp
                // wrapping, and the callback then reads the stored entry back rather than using
                // tex2D directly.
                Singleton<CacheManager>.Instance.AddRoomSceneThumbnailToCache(name, TextureUtility.Setting(tex2D, false, TextureWrapMode.Clamp));

                if (callback != null)
                {
                    callback(Singleton<CacheManager>.Instance.RoomSceneThumbnailList.Find((kvpItem) => { return kvpItem.Key == name; }).Value);
                }

                return;
            }

            ModelInfo.GetOfficialResourceDir((kvp) => {
                if (kvp.Key == false)
                {
                    if (callback != null)
                    {
                        callback(null);
                    }

                    return;
                }

                // Path.Combine may join with a backslash, so backslashes are turned into forward
                // slashes to form the remote URL.
                string url = Path.Combine(kvp.Value.room_small_image, small_image_name);
                url = url.Replace("\\", "/");

                // The version is passed along with the image request, and the downloaded thumbnail
                // is cached the same way as the disk copy.
                AssetUtility.LoadImageImmediate(AppConfig.RoomSmallImageDirectory, url, (thumbnail) => {
                    Singleton<CacheManager>.Instance.AddRoomSceneThumbnailToCache(name, TextureUtility.Setting(thumbnail, false, TextureWrapMode.Clamp));

                    if (callback != null)
                    {
                        callback(Singleton<CacheManager>.Instance.RoomSceneThumbnailList.Find((kvpItem) => { return kvpItem.Key == name; }).Value);
                    }
                }, version);
            });
        }
        
        /// <summary>
        /// Accepts any local copy from the current version down to version 0, so an older file
        /// still counts as downloaded.
        /// </summary>
        public bool IsDownloaded()
        {
            // Every dot in the lower-cased name gets the version suffix; example: "Room.unity3d"
            // with version "3" is probed as room_v3.unity3d, then room_v2, room_v1 and room_v0.
            string assetName = asset_name.ToLower();

            // int.Parse throws on a version that is not a whole number.
            for(int i = int.Parse(version); i >= 0; --i)
            {
                string path = AppConfig.RoomAssetDirectory + assetName.Replace(".", string.Format("_v{0}.", i));
                FileInfo file = new FileInfo(path);
                // A zero-length file is deleted first so that it is not counted as a finished
                // download.
                if (file.Exists && file.Length < 1L)
                {
                    file.Delete();
                }

                if (File.Exists(path))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// True only when an older version exists locally but the current one does not; example:
        /// version "3" with only room_v2 present returns true, and with no file at all it returns
        /// false.
        /// </summary>
        public bool HasUpdate()
        {
            // 本地已缓存的资源可使用
            if (IsDownloaded() == false)
            {
                return false;
            }

            // 如果新版本不存在，说明需要覆盖下载新资源
            string assetName = asset_name.ToLower();
            // Uses the version string directly, producing the same file name that IsDownloaded
            // checks first.
            string path = AppConfig.RoomAssetDirectory + assetName.Replace(".", string.Format("_v{0}.", version));

            return !File.Exists(path);
        }

        public void Download(Action<float> onProgress)
        {
            // Marked before the asynchronous directory lookup, so callers see the download as
            // running right away.
            _isDownloading = true;

            ModelInfo.GetOfficialResourceDir((kvp) => {
                if (kvp.Key == false)
                {
                    // On a failed lookup the caller still receives one progress report of 0 and
                    // the flag is cleared.
                    _downloadProgress = 0f;

                    if (onProgress != null)
                    {
                        onProgress(0f);
                    }

                    _isDownloading = false;

                    return;
                }

                // Files go into the same RoomAssetDirectory that IsDownloaded and HasUpdate scan,
                // and each reported progress value is stored before being passed on.
                AssetUtility.DownloadDataAsync(AppConfig.RoomAssetDirectory, kvp.Value.room_asset, asset_name, version, (progress) => {
                    _downloadProgress = progress;

                    if (onProgress != null)
                    {
                        onProgress(progress);
                    }

                    // The download is treated as finished once progress passes 0.99 rather than
                    // waiting for exactly 1.
                    if (_downloadProgress > 0.99f)
                    {
                        _isDownloading = false;
                    }
                }, true);
            });
        }

        /// <summary>
        /// Deletes only the current version's file; any older versioned copies in the directory
        /// stay on disk.
        /// </summary>
        public void DeleteAssetFromCache()
        {
            string assetName = asset_name.ToLower();
            string path = AppConfig.RoomAssetDirectory + assetName.Replace(".", string.Format("_v{0}.", version));
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }

        public void Reset()
        {
            // Nothing is deleted unless the user confirms the dialog; cancelling leaves files,
            // caches and globals untouched.
            PopupsManager.ShowConfirm("不忘初心，该场景即将还原到最初的样子！", "确认重置", "我再想想", () => {
                // 删除客户端留存数据（场景、缩略图）并清空相关缓存
                string root = AppConfig.ClientRoomSceneDataDirectory + id;
                string thumbnailPath = root + ".jpg"; // 缩略图
                string schemePath = root + ".json"; // 方案数据

                // The in-memory thumbnail entry, keyed by name, is dropped only when a disk
                // thumbnail exists, so a thumbnail that was loaded from the network stays cached.
                if (FileUtility.IsCached(thumbnailPath))
                {
                    if (null != Singleton<CacheManager>.Instance && Singleton<CacheManager>.Instance.RoomSceneThumbnailList != null) // 清空场景缩略图缓存
                    {
                        int thumbnailIndex = Singleton<CacheManager>.Instance.RoomSceneThumbnailList.FindIndex((kvpItem) => { return kvpItem.Key == name; });
                        if (thumbnailIndex >= 0)
                        {
                            Singleton<CacheManager>.Instance.RoomSceneThumbnailList.RemoveAt(thumbnailIndex);
                        }
                    }
                }

                // 删除缩略图和方案数据
                FileUtility.Delete(thumbnailPath);
                // Both files are passed to FileUtility.Delete whether or not the thumbnail was
                // cached.
                FileUtility.Delete(schemePath);

                // 清理内部全局参数
                PavingAreaUtility.Reset();
                Singleton<UndoCommandManager>.Instance.Clear(); // 清空操作记录
                RoomSceneInfo.Clean();

                // These are the same light and reflection values InitScene applies when a scene is
                // set up.
                ShaderUtility.GlobalLightIntensity = 0.5f;
                ShaderUtility.GlobalReflection = 1f;
            });
        }

        /// <summary>
        /// 关闭空间
        /// </summary>
        public void Close(Action onEnded)
        {
            // 保存场景数据（铺贴方案）
            RoomSceneInfo.Save((tex2D) => {
                // 重设铺贴方案缩略图的缓存
                if (null != Singleton<CacheManager>.Instance
                    && Singleton<CacheManager>.Instance.RoomSceneThumbnailList != null
                    && null != tex2D)
                {
                    // The refreshed thumbnail is written only when an entry for this name already
                    // exists, and it goes back at the same index so the list order is kept.
                    int thumbnailIndex = Singleton<CacheManager>.Instance.RoomSceneThumbnailList.FindIndex((kvpItem) => { return kvpItem.Key == name; });
                    if (thumbnailIndex >= 0)
                    {
                        Singleton<CacheManager>.Instance.RoomSceneThumbnailList.RemoveAt(thumbnailIndex);
                        Singleton<CacheManager>.Instance.RoomSceneThumbnailList.Insert(thumbnailIndex, new KeyValuePair<string, Texture2D>(name, tex2D));
                    }
                }

                // 销毁模型对象
                if (AppConfig.RoomRoot.childCount > 0)
                {
                    // Only RoomRoot's first child is destroyed, which is where InitScene parents
                    // the opened scene.
                    GameObject.Destroy(AppConfig.RoomRoot.GetChild(0).gameObject);
                }

                // 卸载多余资源
                Resources.UnloadUnusedAssets();

                // 释放当前空间实例
                AppConfig.CurrentRoomSceneInstance = null;

                // The undo history is cleared after the scene object is gone, so no command can
                // act on the destroyed instance.
                Singleton<UndoCommandManager>.Instance.Clear(); // 清空操作记录

                // 回调
                if (onEnded != null)
                {
                    // The caller is notified before the music and narration stop, so both are
                    // still playing while onEnded runs.
                    onEnded();
                }

                // 关闭铺贴背景音乐
                Singleton<AudioManager>.Instance.Stop();

                // 关闭语音解说
                TTSManager.Silence();
            });
        }

        /// <summary>
        /// The current instance and the recent-open time are set before loading begins, so both
        /// stay set even when loading fails.
        /// </summary>
        public void Open(Action<GameObject> callback = null)
        {
            // 初始化当前空间实例
            AppConfig.CurrentRoomSceneInstance = this;

            // 记录并更新最近打开的时间点
            SetRecentOpenTimestamp(DateTimeUtility.ConvertToTimeStamp(DateTime.UtcNow));

            // A null result reaches the callback when the directory lookup fails, when the bundle
            // loads nothing, or when InitScene rejects the instance.
            ModelInfo.GetOfficialResourceDir((kvp) => {
                if (kvp.Key == false)
                {
                    if (callback != null)
                    {
                        callback(null);
                    }

                    return;
                }

                AssetUtility.LoadAssetBundleImmediate(AppConfig.RoomAssetDirectory, kvp.Value.room_asset, asset_name, version, (obj) => {
                    if (obj == null)
                    {
                        if (callback != null)
                        {
                            callback(null);
                        }

                        return;
                    }

                    GameObject go = GameObject.Instantiate(obj) as GameObject;
                    // Only a successful InitScene reports the object and then counts the use,
                    // uploads analysis and starts the music.
                    if (InitScene(go))
                    {
                        if (callback != null)
                        {
                            callback(go);
                        }

                        // 空间使用计数（+1）
                        use_num = (int.Parse(use_num) + 1).ToString();

                        // 记录并上传空间分析数据
                        ModelInfo.OnAnalysisScene(id, null);

                        // 播放背景音乐和语音解说
                        PlayMusic(() => { Speak(); });
                    }
                    else
                    {
                        if (callback != null)
                        {
                            callback(null);
                        }
                    }
                });
            });
        }

        /// <summary>
        /// Returns false when the instance is null or lacks a child named exactly like code; in the
        /// second case the instance is destroyed, so nothing is left under RoomRoot.
        /// </summary>
        public bool InitScene(GameObject go)
        {
            if (go == null)
            {
                Debug.LogError(code + "(Scene) is not found！");
                return false;
            }

            // Every AudioListener inside the loaded scene is removed, leaving only listeners
            // outside it.
            AudioListener[] audioListenerList = go.GetComponentsInChildren<AudioListener>();
            if(audioListenerList != null)
            {
                for(int i = 0; i < audioListenerList.Length; ++i)
                {
                    GameObject.Destroy(audioListenerList[i]);
                }
            }

            // Parented under RoomRoot, which Close relies on when it destroys RoomRoot's first
            // child; a scene without its mesh root below is destroyed again, so it never stays there.
            go.transform.SetParent(AppConfig.RoomRoot);

            // Only a direct child named exactly like code is found; it becomes the mesh root whose
            // groups the material section walks.
            Transform mesh = go.transform.Find(code);
            if(mesh == null)
            {
                Debug.LogError(code + "(Mesh) is not found！！");
                GameObject.Destroy(go);
                return false;
            }

            #region Camera Set Up
            AppConfig.RoomSceneMeshRoot = mesh;

            // Global render settings are taken from the scene's own RenderSetting component before
            // any camera is adjusted.
            _InitRenderSetting(go);

            UITexture[] uiTextures = go.transform.GetComponentsInChildren<UITexture>();
            if (uiTextures != null)
            {
                foreach (UITexture texture in uiTextures)
                {
                    // Every UITexture in the scene gets the same unlit colored shader, whatever
                    // shader it had.
                    texture.shader = Shader.Find("SYTELOR/Transparent/Unlit Colored");
                }
            }

            Transform mainCamera_T = go.transform.Find("Main Camera");
            // Without a "Main Camera" child, Camera.main is the fallback, and the corrections
            // below are applied to that camera instead.
            Camera mainCamera = mainCamera_T == null ? Camera.main : mainCamera_T.GetComponent<Camera>();

            // Each camera check writes the expected value and logs a warning instead of rejecting
            // the scene.
            if (mainCamera_T != null && !mainCamera_T.CompareTag("MainCamera"))
            {
                mainCamera_T.tag = "MainCamera";
                Debug.LogWarning(name + " 场景中Main Camera对象的Tag设置不正确，应为MainCamera！");
            }

            // The main camera is limited to the Default layer, leaving the "360 Background" and
            // "Light" layers to the other cameras.
            if (mainCamera.cullingMask != 1 << LayerMask.NameToLayer("Default"))
            {
                mainCamera.cullingMask = 1 << LayerMask.NameToLayer("Default");
                Debug.LogWarning(name + " 场景中Main Camera对象的相机渲染层设置不正确，应为Default！");
            }

            if (mainCamera.clearFlags != CameraClearFlags.SolidColor)
            {
                mainCamera.clearFlags = CameraClearFlags.SolidColor;
                Debug.LogWarning(name + " 场景中Main Camera对象的Clear Flags设置不正确，应为SolidColor！");
            }

            // Depth -1 draws the main camera before the 360 camera at 0 and the light camera at 1.
            if (mainCamera.depth != -1)
            {
                mainCamera.depth = -1;
                Debug.LogWarning(name + " 场景中Main Camera对象的相机深度depth设置不正确，应为-1！");
            }
                
            // Local pose and field of view are taken after the corrections, which is what the
            // GetMainCameraOrignal getters return.
            _mainCameraOrignalPosition = mainCamera.transform.localPosition;
            _mainCameraOrignalRotation = mainCamera.transform.localEulerAngles;
            _mainCameraOrignalFOV = mainCamera.fieldOfView;

            // 如果场景不支持VR跳转，则将摄像机画面裁剪小一点（UI和模型会被裁剪），以获得左右为空的4:3比例画面
            if (!is_pano)
            {
                // Width of a 4:3 area at full screen height as a fraction of screen width,
                // centred; example: 1920×1080 gives w = 1440, x = 0.75 and value = 0.125, so the
                // viewport is Rect(0.125, 0, 0.75, 1).
                float w = 4f * ResolutionUtility.ScreenHeight / 3f;
                float x = w / ResolutionUtility.ScreenWidth;
                float value = (1f - x) * 0.5f;

                mainCamera.rect = new Rect(value, 0f, x, 1f);

                // 添加一个黑色背景相机
                GameObject bgGO = new GameObject("Camera");
                // Depth -10 renders before the main camera and a culling mask of 0 draws no
                // objects, so this camera only fills the side bars with black; it is parented to
                // the main camera.
                Camera bgCamera = bgGO.AddComponent<Camera>();
                bgGO.transform.SetParent(mainCamera.transform);
                bgCamera.depth = -10;
                bgCamera.clearFlags = CameraClearFlags.SolidColor;
                bgCamera.cullingMask = 0;
                bgCamera.backgroundColor = Color.black;
            }

            // The 360 and light camera checks, and all stereo setup, run only when the scene has a
            // "360 Camera" child.
            Transform background360Camera_T = go.transform.Find("360 Camera");
            if (background360Camera_T != null)
            {
                Camera background360Camera = background360Camera_T.GetComponent<Camera>();

                if (!background360Camera_T.CompareTag("Untagged"))
                {
                    background360Camera_T.tag = "Untagged";
                    Debug.LogWarning(name + " 场景中360 Camera对象的Tag设置不正确，应为Untagged！");
                }

                if (background360Camera.depth != 0)
                {
                    background360Camera.depth = 0;
                    Debug.LogWarning(name + " 场景中360 Camera对象的相机深度depth设置不正确，应为0！");
                }

                if (background360Camera.cullingMask != 1 << LayerMask.NameToLayer("360 Background"))
                {
                    background360Camera.cullingMask = 1 << LayerMask.NameToLayer("360 Background");
                    Debug.LogWarning(name + " 场景中360 Camera对象的相机渲染层设置不正确，应为360 Background！");
                }

                // The light camera is looked up only when a 360 camera exists; it clears depth
                // only, so it draws the Light layer on top of what the lower-depth cameras have
                // drawn.
                Transform background360LightCamera_T = go.transform.Find("Light Camera");
                if (background360LightCamera_T != null)
                {
                    Camera background360LightCamera = background360LightCamera_T.GetComponent<Camera>();

                    if (!background360LightCamera_T.CompareTag("Untagged"))
                    {
                        background360LightCamera_T.tag = "Untagged";
                        Debug.LogWarning(name + " 场景中Light Camera对象的Tag设置不正确，应为Untagged！");
                    }

                    if (background360LightCamera.cullingMask != 1 << LayerMask.NameToLayer("Light"))
                    {
                        background360LightCamera.cullingMask = 1 << LayerMask.NameToLayer("Light");
                        Debug.LogWarning(name + " 场景中Light Camera对象的相机渲染层设置不正确，应为Light！");
                    }

                    if (background360LightCamera.clearFlags != CameraClearFlags.Depth)
                    {
                        background360LightCamera.clearFlags = CameraClearFlags.Depth;
                        Debug.LogWarning(name + " 场景中Light Camera对象的Clear Flags设置不正确，应为Depth Only！");
                    }

                    if (background360LightCamera.depth != 1)
                    {
                        background360LightCamera.depth = 1;
                        Debug.LogWarning(name + " 场景中Light Camera对象的相机深度depth设置不正确，应为1！");
                    }
                }

                // Stereo cameras need a wide screen, a code without the marker used by
                // IsSupportVR, and a mobile platform or the editor; Camera.main here resolves by
                // tag after the tag correction above.
                if (!code.ToLower().Contains("wailimian") && ResolutionUtility.IsWideScreen)
                {
                    if (Application.isMobilePlatform || Application.isEditor)
                    {
                        Camera.main.gameObject.AddComponent<StereoCamera>();
                        background360Camera.gameObject.AddComponent<StereoCamera>();

                        if (background360LightCamera_T != null)
                        {
                            background360LightCamera_T.gameObject.AddComponent<StereoCamera>();
                        }
                    }
                }
            }      

            // Turned on each time a scene is initialised, regardless of panorama support.
            AppConfig.IsAutoRotateCamera = true;
            #endregion

            #region Material Set Up
            // 替换材料的Shader及添加铺贴脚本（仅在内存中）
            foreach(Transform group in mesh)
            {
                // Only direct children of the mesh root are treated as groups, and empty groups
                // are skipped.
                if (group.childCount <= 0) continue;

                // The "ignore" group is matched case-insensitively; it gets shader replacement
                // only, with no colliders, paving controllers or schemes.
                if(group.name.ToLower() == "ignore")
                {
                    Renderer[] renderers = group.GetComponentsInChildren<Renderer>();
                    if(renderers != null)
                    {
                        foreach(Renderer render in renderers)
                        {
                            // Renderers without a shared material are skipped here, unlike normal
                            // groups, which get a fresh material.
                            if (render.sharedMaterial == null) continue;

                            string shaderName = render.sharedMaterial.shader.name;

                            switch (shaderName)
                            {
                            case "Legacy Shaders/Lightmapped/Diffuse":
                                render.sharedMaterial.shader = Shader.Find("SYTELOR/Opaque/M");
                                break;
                            case "Legacy Shaders/Self-Illumin/Diffuse":
                                render.sharedMaterial.shader = Shader.Find("SYTELOR/Self-Illumin/Diffuse");
                                break;
                            case "Legacy Shaders/Transparent/Diffuse":
                                render.sharedMaterial.shader = Shader.Find("SYTELOR/Transparent/M");
                                break;
                            default:
                                // Any other shader is looked up again by its own name and
                                // reassigned.
                                render.sharedMaterial.shader = Shader.Find(shaderName);
                                break;
                            }                           
                        }
                    }

                    continue;
                }

                // Only the group's direct children are processed, and children without a Renderer
                // are skipped.
                foreach(Transform child in group)
                {
                    if(child.GetComponent<Renderer>() == null) continue;
                    Material material = child.GetComponent<Renderer>().sharedMaterial;
                    if(material == null)
                    {
                        Debug.LogError(string.Format("{0}场景的{1}材质已丢失！", name, child.name));
                        // A missing material is replaced by a new one so the steps below have a
                        // material; its shader is then overwritten by the matching group branch.
                        material = new Material(Shader.Find("Legacy Shaders/Diffuse"));
                        child.GetComponent<Renderer>().sharedMaterial = material;
                    }

                    // 确保每个模型都有必要的MeshCollider组件
                    if (child.GetComponent<MeshFilter>() != null && child.GetComponent<MeshCollider>() == null)
                    {
                        // A collider is added only where a MeshFilter exists, and an existing
                        // MeshCollider is kept.
                        child.gameObject.AddComponent<MeshCollider>();
                    }

                    // 确保每个模型都有必要的材料shader
                    if (group.name == "DPH" || group.name == "QBJQ" || group.name == "TPH") // 地板（地拼图、墙背景砖、铺贴图）
                    {
                        // Group names are compared case-sensitively from here on; unmatched names
                        // fall to the last branch.
                        material.shader = Shader.Find("SYTELOR/Transparent/Image With Mask");
                        child.GetComponent<Renderer>().enabled = true;
                        child.gameObject.AddComponent<PavingAreaController>().SupportRST();

                        // Runs for each child of the group, so the whole group ends up inactive
                        // once any child is processed.
                        group.gameObject.SetActive(false); // 关闭铺贴对象（建模阶段就要把枚举点的对象与真正要铺贴的对象区分）
                    }
                    else if(group.name == "QHP") // 背景图片
                    {
                        material.shader = Shader.Find("SYTELOR/HP");

                        Vector2 offset = ShaderUtility.GetMaskOffset(material);
                        // Shifts the mask offset by 0.5 on the y axis while keeping x; example: an
                        // offset of (0, 0.25) becomes (0, 0.75).
                        ShaderUtility.SetMaskOffset(material, new Vector2(offset.x, offset.y + .5f));

                        // Main and red layers are shown while green and blue are hidden for this
                        // group.
                        material.SetFloat("_HideMainTex", 0);
                        material.SetFloat("_HideRedTex", 0);
                        material.SetFloat("_HideGreenTex", 1);
                        material.SetFloat("_HideBlueTex", 1);

                        ShaderUtility.SetGapTexture(material, AppConfig.DefaultGap);
                        // The gap texture takes its scale and offset from the main texture so the
                        // two stay aligned.
                        ShaderUtility.SetGapScale(material, material.mainTextureScale);
                        ShaderUtility.SetGapOffset(material, material.mainTextureOffset);

                        child.gameObject.AddComponent<PavingAreaController>().SupportOffsetAndRotation();
                    }
                    else if(group.name == "QLMZ") // 浪漫柱模型
                    {
                        material.shader = Shader.Find("SYTELOR/Transparent/Image With Mask");
                        child.GetComponent<Renderer>().enabled = true;
                        child.gameObject.AddComponent<PavingAreaController>().SupportOffsetAndScale();
                    }
                    else if (group.name == "DBDJ" || group.name == "DBDX" || group.name == "QYX") // 地板线：地板石材线、地板瓷砖线、墙艺线
                    {
                        material.shader = Shader.Find("SYTELOR/YX");
                        // Only DBDJ disables U-direction repeat; DBDX and QYX keep it at 0.
                        ShaderUtility.SetFloat(material, "_UDirectionDisableRepeat", "DBDJ" == group.name ? 1f : 0f);

                        if ("QYX" == group.name || "DBDX" == group.name)
                        {
                            // QYX and DBDX use the GapYX texture; DBDJ keeps the default gap.
                            ShaderUtility.SetGapTexture(material, AppConfig.GapYX);
                        }
                        else
                        {
                            ShaderUtility.SetGapTexture(material, AppConfig.DefaultGap);
                        }

                        ShaderUtility.SetGapScale(material, material.mainTextureScale);
                        ShaderUtility.SetGapOffset(material, material.mainTextureOffset);
                        if ("QYX" == group.name)
                        {
                            // Of the three line groups only QYX gets a paving controller, and it
                            // only allows offset.
                            child.gameObject.AddComponent<PavingAreaController>().OnlySupportOffset();
                        }
                    }
                    else if(group.name == "LDD")
                    {
                        // LDD, MTLM and MFM receive a shader but no paving controller; their
                        // children still get the scheme below.
                        material.shader = Shader.Find("SYTELOR/Transparent/Image With Mask");
                    }
                    else if(group.name == "MTLM" || group.name == "MFM") // 门套线、门面
                    {
                        material.shader = Shader.Find("SYTELOR/Transparent/Image");
                    }
                    else // 墙、吊顶
                    {
                        material.shader = Shader.Find("SYTELOR/Opaque/M");

                        // 确保color mask贴图的scale和offset信息与主贴图一致
                        ShaderUtility.SetGapTexture(material, AppConfig.DefaultGap);
                        ShaderUtility.SetGapScale(material, material.mainTextureScale);
                        ShaderUtility.SetGapOffset(material, material.mainTextureOffset);

                        // Every group not named above is handled here with the opaque shader, the
                        // default gap aligned to the main texture, and an offset-and-rotation
                        // controller.
                        child.gameObject.AddComponent<PavingAreaController>().SupportOffsetAndRotation();
                    }

                    // 增加铺贴方案调整脚本
                    child.gameObject.AddComponent<PavingAreaScheme>();
                }
            }
            
            // Resets the global light values that Reset also restores.
            ShaderUtility.GlobalLightIntensity = 0.5f;
            ShaderUtility.GlobalReflection = 1f;

            // 加载铺装方案
            RoomSceneInfo.RestoreAreaScheme();

            #endregion

            return true;
        }

        /// <summary>
        /// When the scene root has no RenderSetting component the global settings keep whatever
        /// values were set before.
        /// </summary>
        void _InitRenderSetting(GameObject go)
        {
            RenderSetting renderSetting = go.GetComponent<RenderSetting>();
            if (renderSetting == null) return;

            RenderSettings.ambientEquatorColor = renderSetting.AmbientEquatorColor;
            RenderSettings.ambientGroundColor = renderSetting.AmbientGroundColor;
            RenderSettings.ambientIntensity = renderSetting.AmbientIntensity;
            RenderSettings.ambientLight = renderSetting.AmbientLight;
            // Ambient mode is forced to Flat rather than copied from the component.
            RenderSettings.ambientMode = UnityEngine.Rendering.AmbientMode.Flat;
            RenderSettings.ambientProbe = renderSetting.AmbientProbe;
            RenderSettings.ambientSkyColor = renderSetting.AmbientSkyColor;
            RenderSettings.customReflection = renderSetting.CustomReflection;
            RenderSettings.defaultReflectionMode = renderSetting.DefaultReflectionMode;
            RenderSettings.defaultReflectionResolution = renderSetting.DefaultReflectionResolution;
            RenderSettings.flareFadeSpeed = renderSetting.FlareFadeSpeed;
            RenderSettings.flareStrength = renderSetting.FlareStrength;
            RenderSettings.fog = renderSetting.Fog;
            RenderSettings.fogColor = renderSetting.FogColor;
            RenderSettings.fogDensity = renderSetting.FogDensity;
            RenderSettings.fogEndDistance = renderSetting.FogEndDistance;
            RenderSettings.fogMode = renderSetting.FogMode;
            RenderSettings.fogStartDistance = renderSetting.FogStartDistance;
            RenderSettings.haloStrength = renderSetting.HaloStrength;
            RenderSettings.reflectionBounces = renderSetting.ReflectionBounces;
            RenderSettings.reflectionIntensity = renderSetting.ReflectionIntensity;
        }
    }

    /// <summary>
    /// The request fields are copied from a token response and the current language, with a fixed
    /// app identifier.
    /// </summary>
    public class RoomSceneRequestModel : RequestModel
    {
        public string user_id;
        public string user_type;
        public string store_id;
        public string lang;
        public string app_identifier;

        public RoomSceneRequestModel(TokenResponseModel token)
        {
            // The token is read field by field, so a null token throws.
            user_id = token.user_id;
            user_type = token.user_type;
            store_id = token.store_id;
            app_identifier = "BeltaNix";
            // Taken from the language manager at construction time; a later language change does
            // not update an existing request.
            lang = Singleton<LanguageManager>.Instance.CurrentLanguageAbbr;
        }
    }
}
