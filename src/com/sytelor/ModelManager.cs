using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

namespace com.sytelor
{
    public sealed class ModelManager
    {
        #region Account Management
        /// <summary>
        /// Raises the login event.
        /// </summary>
        /// <param name="username">Username.</param>
        /// <param name="password">Password.</param>
        /// <param name="keepPassword">If set to <c>true</c> keep password.</param>
        /// <param name="callback">Callback.</param>
        public static void OnLogin(string username, string password, bool keepPassword, Action<KeyValuePair<bool, TokenResponseModel>> callback)
        {
            ModelInfo.GetToken(username, password, (kvp) =>
            {
                if (kvp.Key)
                {
                    AppConfig.IsLogined = true;
                    LoginInfo.Save(new LoginInfo(username, password, keepPassword));
                    ModelInfo.OnAnalysisLogin(null);
                }
                if (callback != null)
                {
                    callback(kvp);
                }
            });
        }

        /// <summary>
        /// Occurs on logout.
        /// </summary>
        public static event Action onLogoutEvent;

        /// <summary>
        /// Raises the logout event.
        /// </summary>
        /// <param name="isForceQuit">If set to <c>true</c> is force quit.</param>
        public static void OnLogout(bool isForceQuit = false)
        {
            if (isForceQuit)
            {
                if (onLogoutEvent != null)
                {
                    onLogoutEvent();
                }
                Clear();
                AppConfig.IsLogined = false;
            }
            else
            {
                ModelInfo.OnUnbind((kvp) =>
                {
                    if (kvp.Key)
                    {
                        if (onLogoutEvent != null)
                        {
                            onLogoutEvent();
                        }
                        Clear();
                        AppConfig.IsLogined = false;
                    }
                    else
                    {
                        PopupsManager.ShowToastShortTime("注销失败...");
                    }
                });
            }
        }

        /// <summary>
        /// Clear cache files
        /// </summary>
        public static void Clear()
        {
            Directory.Delete(AppConfig.ServerDataDirectory, true);
            ModelInfo.Clear();
            Singleton<AssetManager>.Instance.Clear();
            AssetUtility.ClearWebClientList();
            if (AppConfig.CurrentRoomSceneInstance != null)
            {
                AppConfig.CurrentRoomSceneInstance.Close(null);
            }
        }
        #endregion

        #region Synchronize Governing
        /// <summary>
        /// Raises the synchronize event.
        /// </summary>
        /// <param name="onSyncFinished">On synchronize finished.</param>
        public static void OnSync(Action onSyncFinished)
        {
            CoroutineManager.Excute(NetworkUtility.CheckConnectionToMasterServer((hasNetwork) =>
            {
                if (hasNetwork)
                {
                    AppConfig.IsSyncing = true;
                    AppConfig.OnSyncFinished = onSyncFinished;
                    Clear();
                    LoginInfo info = LoginInfo.Read();
                    if (string.IsNullOrEmpty(info.Account) || string.IsNullOrEmpty(info.Password))
                    {
                        if (onSyncFinished != null)
                        {
                            onSyncFinished();
                        }
                        AppConfig.IsSyncing = false;
                        return;
                    }
                    int count = 34;
                    ModelInfo.GetToken(info.Account, info.Password, (kvp) =>
                    {
                        ModelInfo.GetGoodsClass((result) => _SyncCallBack(ref count, onSyncFinished, result.Value.GetType().Name));
                        ModelInfo.GetGoodsCommon((result) => _SyncCallBack(ref count, onSyncFinished, result.Value.GetType().Name));
                        ModelInfo.GetGoodsFavorite((result) => _SyncCallBack(ref count, onSyncFinished, result.Value.GetType().Name));
                        ModelInfo.GetGuest((result) => _SyncCallBack(ref count, onSyncFinished, result.Value.GetType().Name));
                        ModelInfo.GetTryout((result) => _SyncCallBack(ref count, onSyncFinished, result.Value.GetType().Name));
                        ModelInfo.GetArea((result) => _SyncCallBack(ref count, onSyncFinished, result.Value.GetType().Name));
                        ModelInfo.GetFAQ((result) => _SyncCallBack(ref count, onSyncFinished, result.Value.GetType().Name));
                        ModelInfo.GetCompanyInfo((result) => _SyncCallBack(ref count, onSyncFinished, result.Value.GetType().Name));
                        ModelInfo.GetCompanyResource((result) => _SyncCallBack(ref count, onSyncFinished, result.Value.GetType().Name));
                        ModelInfo.GetCompanyResourceCategory((result) => _SyncCallBack(ref count, onSyncFinished, result.Value.GetType().Name));
                        ModelInfo.GetCompanyAgency((result) => _SyncCallBack(ref count, onSyncFinished, result.Value.GetType().Name));
                        ModelInfo.GetCompanyPanorama((result) => _SyncCallBack(ref count, onSyncFinished, result.Value.GetType().Name));
                        ModelInfo.GetSmartHomeInfo((result) => _SyncCallBack(ref count, onSyncFinished, result.Value.GetType().Name));
                        ModelInfo.GetSmartHomeCategory((result) => _SyncCallBack(ref count, onSyncFinished, result.Value.GetType().Name));
                        ModelInfo.GetSmartHomeProduct((result) => _SyncCallBack(ref count, onSyncFinished, result.Value.GetType().Name));
                        ModelInfo.GetSmartHomeVideo((result) => _SyncCallBack(ref count, onSyncFinished, result.Value.GetType().Name));
                        ModelInfo.GetOfficialInfo((result) => _SyncCallBack(ref count, onSyncFinished, result.Value.GetType().Name));
                        ModelInfo.GetOfficialResourceDir((result) => _SyncCallBack(ref count, onSyncFinished, result.Value.GetType().Name));
                        ModelInfo.GetPavingCategory((result) => _SyncCallBack(ref count, onSyncFinished, result.Value.GetType().Name));
                        ModelInfo.GetPavingType((result) => _SyncCallBack(ref count, onSyncFinished, result.Value.GetType().Name));
                        ModelInfo.GetProductType((result) => _SyncCallBack(ref count, onSyncFinished, result.Value.GetType().Name));
                        ModelInfo.GetHouseType((result) => _SyncCallBack(ref count, onSyncFinished, result.Value.GetType().Name));
                        ModelInfo.GetStyleType((result) => _SyncCallBack(ref count, onSyncFinished, result.Value.GetType().Name));
                        ModelInfo.GetRoomType((result) => _SyncCallBack(ref count, onSyncFinished, result.Value.GetType().Name));
                        ModelInfo.GetHouseScene((result) => _SyncCallBack(ref count, onSyncFinished, result.Value.GetType().Name));
                        ModelInfo.GetRoomScene((result) => _SyncCallBack(ref count, onSyncFinished, result.Value.GetType().Name));
                        ModelInfo.GetUserResource((result) => _SyncCallBack(ref count, onSyncFinished, result.Value.GetType().Name));
                        ModelInfo.GetStoreInfo((result) => _SyncCallBack(ref count, onSyncFinished, result.Value.GetType().Name));
                        ModelInfo.GetPanorama((result) => _SyncCallBack(ref count, onSyncFinished, result.Value.GetType().Name));
                        ModelInfo.GetPanoramaTitle((result) => _SyncCallBack(ref count, onSyncFinished, result.Value.GetType().Name));
                        ModelInfo.GetCity((result) => _SyncCallBack(ref count, onSyncFinished, result.Value.GetType().Name));
                        ModelInfo.GetRealEstate((result) => _SyncCallBack(ref count, onSyncFinished, result.Value.GetType().Name));
                        ModelInfo.GetSeam((result) => _SyncCallBack(ref count, onSyncFinished, result.Value.GetType().Name));
                        ModelInfo.GetSeamCategory((result) => _SyncCallBack(ref count, onSyncFinished, result.Value.GetType().Name));
                    });
                }
                else
                {
                    if (onSyncFinished != null)
                    {
                        onSyncFinished();
                    }
                    PopupsManager.ShowAlert("无法更新数据，请检查网络连接是否正常...", "知道了", null);
                }
            }, 15f));
        }
        /// <summary>
        /// 同步回调
        /// </summary>
        /// <param name="value">Value.</param>
        /// <param name="onSyncFinished">On sync finished.</param>
        /// <param name="typeName">类型名</param>
        private static void _SyncCallBack(ref int value, Action onSyncFinished, string typeName)
        {
#if UNITY_EDITOR
            Debug.Log("Sync API name 【" + typeName + "】");
#endif
            value--;
            if (value <= 0)
            {
                if (onSyncFinished != null)
                {
                    onSyncFinished();
                }
                AppConfig.IsSyncing = false;
            }
        }
        #endregion

        #region Update Governing
        /// <summary>
        /// Raises the check update event.
        /// </summary>
        public static void OnCheckUpdate()
        {
            ModelInfo.OnCheckUpdate((kvp) =>
            {
                // Update info
                if (kvp.Key && kvp.Value.status == 1)
                {
                    string message = kvp.Value.desc.Replace("\\n", string.Empty);
                    string url = kvp.Value.url;
                    if (kvp.Value.force_update)
                    {
                        // Forced update
                        PopupsManager.ShowAlert("发现新版本", message, NGUIText.Alignment.Left, "立即更新", () => _ExcuteUpdate(url));
                    }
                    else
                    {
                        // Active Update
                        PopupsManager.ShowConfirm("发现新版本", message, NGUIText.Alignment.Left, "立即更新", "残忍拒绝", () => _ExcuteUpdate(url));
                    }
                }
            });
        }

        /// <summary>
        /// Excutes the update.
        /// </summary>
        /// <param name="url">URL.</param>
        private static void _ExcuteUpdate(string url)
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                NativeManager.OpenURL(url);
            }
            else
            {
                string localPath = AppConfig.DownloadDirectory + Path.GetFileName(url);
                AssetUtility.LoadFromCacheOrDownloadImmediate(url, localPath, (www) =>
                {
                    if (www == null)
                    {
                        return;
                    }
                    if (Application.platform == RuntimePlatform.Android)
                    {
                        // Android Update
                        AndroidUtility.APKInstall(localPath);
                    }
                    else if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
                    {
                        // Windows opens the downloaded package
                        NativeManager.OpenURL(localPath);
                        Application.Quit();
                    }
                }, (progress) =>
                {
                    // Download the update package
                    PopupsManager.ShowProgerssBar("正在下载", "请稍候...", progress);
                }, () => 
                {
                    if (Application.platform == RuntimePlatform.Android)
                    {
                        // Android clear the cache
                        string[] files = Directory.GetFiles(AppConfig.DownloadDirectory);
                        foreach (string file in files)
                        {
                            File.Delete(file);
                        }
                    }
                });
            }
        }
        #endregion

        #region Paving Governing
        public static void GetPavingCategory(GoodsCommonItemModel product, Action<List<PavingCategoryItemModel>> callback)
        {
            if (callback == null || product == null)
            {
                return;
            }
            ModelInfo.GetPavingCategory((kvp) =>
            {
                if (kvp.Value == null || kvp.Value.list == null)
                {
                    callback(null);
                }
                else
                {
                    PavingCategoryDictItemModel model = kvp.Value.list.Find((item) => item.product_type_id == product.goods_common_use);
                    if (model == null)
                    {
                        callback(null);
                    }
                    else
                    {
                        callback(model.category_list);
                    }
                }
            });
        }

        public static void GetPavingTypes(PavingCategoryItemModel pavingCategoryItem, Action<List<PavingTypeItemModel>> callback)
        {
            if (callback == null || pavingCategoryItem == null)
            {
                return;
            }
            ModelInfo.GetPavingType((kvp) =>
            {
                if (kvp.Key == false)
                {
                    callback(null);
                }
                else
                {
                    PavingTypeDictItemModel model = kvp.Value.list.Find((item) => item.category_id == pavingCategoryItem.id);
                    if (model == null)
                    {
                        callback(null);
                    }
                    else
                    {
                        callback(model.type_list);
                    }
                }
            });
        }
        #endregion

        #region RoomScene Governing
        /// <summary>
        /// Gets all room scenes.
        /// </summary>
        /// <param name="callback">Callback.</param>
        public static void GetAllRoomScenes(Action<List<RoomSceneItemModel>> callback)
        {
            if (callback == null)
            {
                return;
            }
            List<RoomSceneItemModel> list = new List<RoomSceneItemModel>();
            ModelInfo.GetRoomScene((kvp) =>
            {
                if (kvp.Key == false || kvp.Value.list == null)
                {
                    callback(list);
                }
                else
                {
                    foreach (RoomSceneDictItemModel model in kvp.Value.list)
                    {
                        if (model.room_list != null)
                        {
                            list.AddRange(model.room_list);
                        }
                    }
                    callback(list);
                }
            });
        }

        /// <summary>
        /// Gets the room scenes.
        /// </summary>
        /// <param name="callback">Callback.</param>
        /// <param name="roomTypeId">Room type identifier.</param>
        /// <param name="styleId">Style identifier.</param>
        /// <param name="cacheType">Cache type.</param>
        /// <param name="sortType">Sort type.</param>
        /// <param name="searchText">Search text.</param>
        /// <param name="searchType">Search type.</param>
        public static void GetRoomScenes(Action<List<RoomSceneItemModel>> callback, int roomTypeId, int styleId, CacheType cacheType = CacheType.All,
                                         SortType sortType = SortType.Recent, string searchText = "", SceneSearchType searchType = SceneSearchType.SceneName)
        {
            if (callback == null)
            {
                return;
            }
            GetAllRoomScenes((models) =>
            {
                if (models == null)
                {
                    callback(null);
                    return;
                }
                List<RoomSceneItemModel> tempList = models;
                if (!string.IsNullOrEmpty(searchText))
                {
                    string lowerSearchText = searchText.ToLower();
                    if (searchType == SceneSearchType.SceneName)
                    {
                        tempList = tempList.FindAll((item) => item.name.ToLower().Contains(lowerSearchText));
                    }
                    else if (searchType == SceneSearchType.ProductNumber)
                    {
                        tempList = tempList.FindAll((item) => item.product_number.ToLower().Contains(lowerSearchText));
                    }
                }
                if (roomTypeId != 1 && roomTypeId != 0)
                {
                    tempList = tempList.FindAll((item) => item.room_type_id == roomTypeId.ToString());
                }
                if (styleId != 1 && styleId != 0)
                {
                    tempList = tempList.FindAll((item) => item.style_type_id == styleId.ToString());
                }
                if (cacheType == CacheType.Cached)
                {
                    tempList = tempList.FindAll((item) => item.IsDownloaded());
                }
                else if (cacheType == CacheType.NotCached)
                {
                    tempList = tempList.FindAll((item) => !item.IsDownloaded());
                }
                callback(_SortScene(tempList, sortType));
            });
        }
        #endregion

        #region HouseScene Governing
        /// <summary>
        /// Gets all house scenes.
        /// </summary>
        /// <param name="callback">Callback.</param>
        public static void GetAllHouseScenes(Action<List<HouseSceneItemModel>> callback)
        {
            if (callback == null)
            {
                return;
            }
            List<HouseSceneItemModel> list = new List<HouseSceneItemModel>();
            ModelInfo.GetHouseScene((kvp) =>
            {
                if (kvp.Key == false || kvp.Value.list == null)
                {
                    callback(list);
                }
                else
                {
                    foreach (HouseSceneDictItemModel model in kvp.Value.list)
                    {
                        if (model.list != null)
                        {
                            list.AddRange(model.list);
                        }
                    }
                    callback(list);
                }
            });
        }

        /// <summary>
        /// Gets the house scenes from real estate.
        /// </summary>
        /// <param name="realEstate">Real estate.</param>
        /// <param name="condition">Condition.</param>
        /// <param name="callback">Callback.</param>
        public static void GetHouseScenesFromRealEstate(RealEstateItemModel realEstate, string condition, Action<List<HouseSceneItemModel>> callback)
        {
            if (callback == null)
            {
                return;
            }
            ModelInfo.GetHouseScene((kvp) =>
            {
                List<HouseSceneItemModel> list = new List<HouseSceneItemModel>();
                if (kvp.Key == false || kvp.Value.list == null)
                {
                    callback(list);
                }
                else
                {
                    HouseSceneDictItemModel model = kvp.Value.list.Find((item) => item.real_estate_id == realEstate.id);
                    if (model != null && model.list != null)
                    {
                        if (!string.IsNullOrEmpty(condition))
                        {
                            List<HouseSceneItemModel> tempList = model.list.FindAll((item) => item.name.ToLower().Contains(condition.ToLower()));
                            list.AddRange(tempList);
                        }
                        else
                        {
                            list.AddRange(model.list);
                        }
                    }
                    callback(list);
                }
            });
        }

        /// <summary>
        /// Gets the house scenes from city.
        /// </summary>
        /// <param name="city">City.</param>
        /// <param name="condition">Condition.</param>
        /// <param name="callback">Callback.</param>
        public static void GetHouseScenesFromCity(CityItemModel city, string condition, Action<List<HouseSceneItemModel>> callback)
        {
            if (callback == null)
            {
                return;
            }
            if (city.id == "1")
            {
                GetAllHouseScenes((list) =>
                {
                    if (!string.IsNullOrEmpty(condition))
                    {
                        List<HouseSceneItemModel> tempList = list.FindAll((item) => item.name.ToLower().Contains(condition.ToLower()));
                        callback(tempList);
                    }
                    else
                    {
                        callback(list);
                    }
                });
                return;
            }
            ModelInfo.GetRealEstate((kvpRealEstate) =>
            {
                List<HouseSceneItemModel> list = new List<HouseSceneItemModel>();
                if (kvpRealEstate.Key == false || kvpRealEstate.Value.list == null)
                {
                    callback(list);
                }
                else
                {
                    ModelInfo.GetHouseScene((kvp) =>
                    {
                        if (kvp.Key == false || kvp.Value.list == null)
                        {
                            callback(list);
                        }
                        else
                        {
                            RealEstateDictItemModel realEstates = kvpRealEstate.Value.list.Find((item) => item.city_id == city.id);
                            if (realEstates != null && realEstates.list != null)
                            {
                                foreach (RealEstateItemModel realEstate in realEstates.list)
                                {
                                    HouseSceneDictItemModel model = kvp.Value.list.Find((item) => item.real_estate_id == realEstate.id);
                                    if (model != null && model.list != null)
                                    {
                                        if (!string.IsNullOrEmpty(condition))
                                        {
                                            List<HouseSceneItemModel> tempList = model.list.FindAll((item) => item.name.ToLower().Contains(condition.ToLower()));
                                            list.AddRange(tempList);
                                        }
                                        else
                                        {
                                            list.AddRange(model.list);
                                        }
                                    }
                                }
                            }
                            callback(list);
                        }
                    });
                }
            });
        }

        /// <summary>
        /// Gets the room scenes.
        /// </summary>
        /// <param name="callback">Callback.</param>
        /// <param name="houseTypeId">House type identifier.</param>
        /// <param name="styleId">Style identifier.</param>
        /// <param name="cacheType">Cache type.</param>
        /// <param name="sortType">Sort type.</param>
        /// <param name="searchText">Search text.</param>
        /// <param name="searchType">Search type.</param>
        public static void GetHouseScenes(Action<List<HouseSceneItemModel>> callback, int houseTypeId, int styleId, CacheType cacheType = CacheType.All,
                                         SortType sortType = SortType.None, string searchText = "", SceneSearchType searchType = SceneSearchType.SceneName)
        {
            if (callback == null)
            {
                return;
            }
            GetAllHouseScenes((resultList) =>
            {
                if (resultList == null)
                {
                    callback(null);
                    return;
                }
                List<HouseSceneItemModel> tempList = new List<HouseSceneItemModel>(resultList);
                if (!string.IsNullOrEmpty(searchText))
                {
                    string lowerSearchText = searchText.ToLower();
                    if (searchType == SceneSearchType.SceneName)
                    {
                        tempList = tempList.FindAll((item) => item.name.ToLower().Contains(lowerSearchText));
                    }
                }
                if (houseTypeId != 1 && houseTypeId != 0)
                {
                    tempList = tempList.FindAll((item) => item.house_type_id == houseTypeId.ToString());
                }
                if (styleId != 1 && styleId != 0)
                {
                    tempList = tempList.FindAll((item) => item.style_type_id == styleId.ToString());
                }
                List<HouseSceneItemModel> downloaded = new List<HouseSceneItemModel>();
                int index = tempList.Count;
                // With no house left there is nothing to check: the empty list is given as for All.
                switch (index == 0 ? CacheType.All : cacheType)
                {
                    case CacheType.All:
                        callback(_SortHouse(tempList, sortType));
                        break;
                    case CacheType.Cached:
                        tempList.ForEach((item) =>
                        {
                            item.IsDownloaded((value) =>
                            {
                                index--;
                                if (value)
                                {
                                    downloaded.Add(item);
                                }
                                if (index <= 0)
                                {
                                    callback(_SortHouse(downloaded, sortType));
                                }
                            });
                        });
                        break;
                    case CacheType.NotCached:
                        tempList.ForEach((item) =>
                        {
                            item.IsDownloaded((value) =>
                            {
                                index--;
                                if (value == false)
                                {
                                    downloaded.Add(item);
                                }
                                if (index <= 0)
                                {
                                    callback(_SortHouse(downloaded, sortType));
                                }
                            });
                        });
                        break;
                    default:
                        callback(_SortHouse(tempList, sortType));
                        break;
                }
            });
        }
        #endregion

        #region Sort Governing
        /// <summary>
        /// Sorts the scene.
        /// </summary>
        /// <returns>The scene.</returns>
        /// <param name="list">List.</param>
        /// <param name="sortType">Sort type.</param>
        private static List<RoomSceneItemModel> _SortScene(List<RoomSceneItemModel> list, SortType sortType)
        {
            switch (sortType)
            {
                case SortType.None:
                case SortType.Recent:
                    list.Sort((x, y) =>
                    {
                        int result = x.GetRecentOpenTimestamp().CompareTo(y.GetRecentOpenTimestamp());
                        if (result == 0)
                        {
                            result = int.Parse(x.update_time).CompareTo(int.Parse(y.update_time));
                        }
                        return result == 0 ? int.Parse(x.id).CompareTo(int.Parse(y.id)) : result;
                    });
                    break;
                case SortType.Newest:
                    list.Sort((x, y) =>
                    {
                        int result = int.Parse(x.update_time).CompareTo(int.Parse(y.update_time));
                        return result == 0 ? int.Parse(x.id).CompareTo(int.Parse(y.id)) : result;
                    });
                    break;
                case SortType.Popularity:
                    list.Sort((x, y) =>
                    {
                        int result = int.Parse(x.use_num).CompareTo(int.Parse(y.use_num));
                        return result == 0 ? int.Parse(x.id).CompareTo(int.Parse(y.id)) : result;
                    });
                    break;
                case SortType.Area:
                    list.Sort((x, y) =>
                    {
                        int result = float.Parse(x.square).CompareTo(float.Parse(y.square));
                        return result == 0 ? int.Parse(x.id).CompareTo(int.Parse(y.id)) : result;
                    });
                    break;
                default:
                    return list;
            }
            list.Reverse();
            return list;
        }

        /// <summary>
        /// Sorts the house.
        /// </summary>
        /// <returns>The house.</returns>
        /// <param name="list">List.</param>
        /// <param name="sortType">Sort type.</param>
        private static List<HouseSceneItemModel> _SortHouse(List<HouseSceneItemModel> list, SortType sortType)
        {
            switch (sortType)
            {
                case SortType.None:
                    return list;
                case SortType.Recent:
                    list.Sort((x, y) =>
                    {
                        int result = x.GetRecentOpenTimestamp().CompareTo(y.GetRecentOpenTimestamp());
                        if (result == 0)
                        {
                            result = int.Parse(x.update_time).CompareTo(int.Parse(y.update_time));
                        }
                        return result == 0 ? int.Parse(x.id).CompareTo(int.Parse(y.id)) : result;
                    });
                    break;
                case SortType.Newest:
                    list.Sort((x, y) =>
                    {
                        int result = int.Parse(x.update_time).CompareTo(int.Parse(y.update_time));
                        return result == 0 ? int.Parse(x.id).CompareTo(int.Parse(y.id)) : result;
                    });
                    break;
                case SortType.Popularity:
                    list.Sort((x, y) =>
                    {
                        int result = 0;
                        x.UsageCount((xCount) =>
                        {
                            y.UsageCount((yCount) =>
                            {
                                result = xCount.CompareTo(yCount);
                                result = result == 0 ? int.Parse(x.id).CompareTo(int.Parse(y.id)) : result;
                            });
                        });
                        return result;
                    });
                    break;
                case SortType.Area:
                    list.Sort((x, y) =>
                    {
                        int result = float.Parse(x.square).CompareTo(float.Parse(y.square));
                        return result == 0 ? int.Parse(x.id).CompareTo(int.Parse(y.id)) : result;
                    });
                    break;
                default:
                    return list;
            }
            list.Reverse();
            return list;
        }
        #endregion

        #region Goods Governing
        /// <summary>
        /// Gets the keywords products.
        /// </summary>
        /// <param name="condition">Condition.</param>
        /// <param name="callback">Callback.</param>
        public static void GetSearchInAllProducts(string condition, Action<List<GoodsCommonItemModel>> callback)
        {
            if (callback == null)
            {
                return;
            }
            GetAllProducts((list) =>
            {
                if (list == null || string.IsNullOrEmpty(condition))
                {
                    callback(list);
                }
                else
                {
                    List<GoodsCommonItemModel> filterList = list.FindAll((item) => item.goods_name.ToLower().Contains(condition.ToLower()));
                    callback(filterList);
                }
            });
        }

        /// <summary>
        /// Gets the favorite products.
        /// </summary>
        /// <param name="callback">Callback.</param>
        public static void GetFavoriteProducts(Action<List<GoodsCommonItemModel>> callback)
        {
            if (callback == null)
            {
                return;
            }
            GetAllProducts((list) =>
            {
                if (list == null)
                {
                    callback(null);
                }
                else
                {
                    ModelInfo.GetGoodsFavorite((kvp) =>
                    {
                        if (kvp.Key == false)
                        {
                            callback(null);
                        }
                        else
                        {
                            List<GoodsCommonItemModel> favoriteList = new List<GoodsCommonItemModel>();
                            foreach (GoodsCommonItemModel product in list)
                            {
                                if (kvp.Value.list.Exists((item) => item.goods_commonid == product.goods_commonid))
                                {
                                    favoriteList.Add(product);
                                }
                            }
                            callback(favoriteList);
                        }
                    });
                }
            });
        }

        /// <summary>
        /// Gets all products.
        /// </summary>
        /// <param name="callback">回调.</param>
        public static void GetAllProducts(Action<List<GoodsCommonItemModel>> callback)
        {
            if (callback == null)
            {
                return;
            }
            ModelInfo.GetGoodsCommon((kvp) =>
            {
                if (kvp.Key == false)
                {
                    callback(null);
                }
                else
                {
                    ModelInfo.GetGoodsClass((kvpCategory) =>
                    {
                        if (kvpCategory.Key == false || kvpCategory.Value.list == null)
                        {
                            callback(null);
                        }
                        else
                        {
                            List<GoodsClassItemModel> categorys = kvpCategory.Value.list;
                            List<GoodsCommonItemModel> list = new List<GoodsCommonItemModel>();
                            int index = 0;
                            if (categorys.Count == 0)
                            {
                                callback(list);
                            }
                            for (int i = 0; i < categorys.Count; i++)
                            {
                                GetCategoryProducts(categorys[i], (result) =>
                                {
                                    index++;
                                    list.AddRange(result);
                                    if (index == categorys.Count)
                                    {
                                        callback(list);
                                    }
                                });
                            }
                        }
                    });
                }
            });
        }

        /// <summary>
        /// Gets the category products.
        /// </summary>
        /// <param name="category">Category.</param>
        /// <param name="callback">Callback.</param>
        public static void GetCategoryProducts(GoodsClassItemModel category, Action<List<GoodsCommonItemModel>> callback)
        {
            if (callback == null)
            {
                return;
            }
            ModelInfo.GetGoodsCommon((kvp) =>
            {
                if (kvp.Key == false)
                {
                    callback(null);
                }
                else
                {
                    List<string> ids = new List<string>();
                    _GetAllSubchildId(category, ids);
                    List<GoodsCommonItemModel> list = new List<GoodsCommonItemModel>();
                    foreach (GoodsCommonDictItemModel model in kvp.Value.list)
                    {
                        if (ids.Contains(model.goods_class) && model.goods_list != null)
                        {
                            list.AddRange(model.goods_list);
                        }
                    }
                    callback(list);
                }
            });
        }

        /// <summary>
        /// Gets the filter products.
        /// </summary>
        /// <param name="condition">Condition.</param>
        /// <param name="category">Category.</param>
        /// <param name="callback">Callback.</param>
        public static void GetFilterProducts(string condition, GoodsClassItemModel category, Action<List<GoodsCommonItemModel>> callback)
        {
            if (callback == null)
            {
                return;
            }
            if (string.IsNullOrEmpty(condition))
            {
                if (category == null)
                {
                    GetAllProducts(callback);
                }
                else
                {
                    GetCategoryProducts(category, callback);
                }
            }
            else
            {
                if (category == null)
                {
                    GetSearchInAllProducts(condition, callback);
                }
                else
                {
                    GetCategoryProducts(category, (list) =>
                    {
                        if (list == null)
                        {
                            callback(list);
                        }
                        else
                        {
                            List<GoodsCommonItemModel> filterList = list.FindAll((item) => item.goods_name.ToLower().Contains(condition.ToLower()));
                            callback(filterList);
                        }
                    });
                }
            }
        }
        /// <summary>
        /// 查找所有的下级类型ID
        /// </summary>
        /// <returns>The all subchild identifier.</returns>
        /// <param name="model">Model.</param>
        /// <param name="ids">Identifiers.</param>
        private static void _GetAllSubchildId(GoodsClassItemModel model, List<string> ids)
        {
            ids.Add(model.stc_id);
            if (model.stc_children != null)
            {
                foreach (GoodsClassItemModel child in model.stc_children)
                {
                    _GetAllSubchildId(child, ids);
                }
            }
        }

        /// <summary>
        /// Gets the company resource data.
        /// </summary>
        /// <param name="category">Category.</param>
        /// <param name="callback">Callback.</param>
        public static void GetCompanyResourceData(CompanyResourceCategoryItemModel category, Action<List<CompanyResourceItemModel>> callback)
        {
            if (callback == null)
            {
                return;
            }
            ModelInfo.GetCompanyResource((kvp) =>
            {
                if (kvp.Key == false)
                {
                    callback(null);
                }
                else
                {
                    foreach (CompanyResourceDictItemModel model in kvp.Value.list)
                    {
                        if (model.category_id == category.id)
                        {
                            callback(model.resource_list);
                            return;
                        }
                    }
                    callback(null);
                }
            });
        }
        #endregion

        #region Panorama Governing
        /// <summary>
        /// Determines whether is allow create panorama.
        /// </summary>
        /// <returns><c>true</c> if is allow create panorama; otherwise, <c>false</c>.</returns>
        public static void IsAllowCreatePanorama(Action<bool> callback)
        {
            if (callback == null)
            {
                return;
            }
            if (!NetworkUtility.HasNetworkConnection)
            {
                PopupsManager.Close();
                PopupsManager.ShowToastShortTime("联网失败，请检查网络连接是否正常！");
                return;
            }
            ModelInfo.OnPanoramaUnused((kvp) =>
            {
                if (kvp.Key && int.Parse(kvp.Value.count) > 0)
                {
                    callback(true);
                }
                else
                {
                    callback(false);
                }
            });
        }

        /// <summary>
        /// Raises the generate panorama event.
        /// </summary>
        /// <param name="title">Title.</param>
        /// <param name="onScreenshot">On screenshot.</param>
        /// <param name="onProgress">On progress.</param>
        /// <param name="callback">Callback.</param>
        public static void OnGeneratePanorama(string title, Action<Texture2D> onScreenshot, Action<float> onProgress, Action<PanoramaItemModel> callback)
        {
            ScreenshotUtility.CaptureScreenWithoutUI((screenshot) =>
            {
                if (onScreenshot != null)
                {
                    onScreenshot(screenshot);
                }
                // Screenshots
                CoroutineManager.Excute(ScreenshotUtility.CubmapGenerator((list) =>
                {
                    // Front
                    byte[] frontBytes = list.Find((kvp) => kvp.Key.StartsWith("Front")).Value.EncodeToJPG(100);
                    string front = "data:image/jpg;base64," + CryptographyUtility.EncryptBase64(frontBytes);

                    // Back
                    byte[] backBytes = list.Find((kvp) => kvp.Key.StartsWith("Back")).Value.EncodeToJPG(100);
                    string back = "data:image/jpg;base64," + CryptographyUtility.EncryptBase64(backBytes);

                    // Left
                    byte[] leftBytes = list.Find((kvp) => kvp.Key.StartsWith("Left")).Value.EncodeToJPG(100);
                    string left = "data:image/jpg;base64," + CryptographyUtility.EncryptBase64(leftBytes);

                    // Right
                    byte[] rightBytes = list.Find((kvp) => kvp.Key.StartsWith("Right")).Value.EncodeToJPG(100);
                    string right = "data:image/jpg;base64," + CryptographyUtility.EncryptBase64(rightBytes);

                    // Up
                    byte[] upBytes = list.Find((kvp) => kvp.Key.StartsWith("Up")).Value.EncodeToJPG(100);
                    string up = "data:image/jpg;base64," + CryptographyUtility.EncryptBase64(upBytes);

                    // Down
                    byte[] downBytes = list.Find((kvp) => kvp.Key.StartsWith("Down")).Value.EncodeToJPG(100);
                    string down = "data:image/jpg;base64," + CryptographyUtility.EncryptBase64(downBytes);

                    // Thumbnail
                    int height = screenshot.height * 512 / screenshot.width;
                    TextureScale.Bilinear(screenshot, 512, height);
                    byte[] thumbnailBytes = screenshot.EncodeToJPG(100);
                    string thumbnail = "data:image/jpg;base64," + CryptographyUtility.EncryptBase64(thumbnailBytes);

                    // Product IDs
                    List<string> productIds = new List<string>();
                    // Gap IDs
                    List<string> gapIds = new List<string>();
                    RoomSceneInfo info = RoomSceneInfo.Read();
                    if (info.List != null)
                    {
                        foreach (RoomSceneSchemeModel roomSceneScheme in info.List)
                        {
                            if (roomSceneScheme.GapModel != null && !gapIds.Contains(roomSceneScheme.GapModel.id))
                            {
                                gapIds.Add(roomSceneScheme.GapModel.id);
                            }
                            if (roomSceneScheme.ProductList != null && roomSceneScheme.IsShow)
                            {
                                foreach (GoodsCommonItemModel goodsCommonItem in roomSceneScheme.ProductList)
                                {
                                    if (!productIds.Contains(goodsCommonItem.goods_commonid))
                                    {
                                        productIds.Add(goodsCommonItem.goods_commonid);
                                    }
                                }
                            }
                        }
                    }

                    ModelInfo.OnPanoramaAdded(productIds.ToArray(), gapIds.ToArray(),
                        title, thumbnail, front, back, left, right, up, down,
                        (kvp) =>
                        {
                            if (callback != null)
                            {
                                if (kvp.Key)
                                {
                                    PanoramaItemModel model = kvp.Value.item;
                                    callback(model);
                                    model.SaveAssetToCache(thumbnailBytes, frontBytes, backBytes, leftBytes, rightBytes, upBytes, downBytes);
                                }
                                else
                                {
                                    callback(null);
                                }
                            }
                        }
                    );
                }, (progress) =>
                {
                    if (onProgress != null)
                    {
                        onProgress(progress);
                    }
                }, false, 1024));
            });
        }

        /// <summary>
        /// 获取全景数据
        /// </summary>
        /// <param name="callback">回调方法.</param>
        /// <param name="roomTypeID">房间类型ID或名称.</param>
        /// <param name="styleTypeID">风格类型ID或名称.</param>
        public static void GetPanoramas(Action<List<PanoramaItemModel>> callback, string roomTypeID, string styleTypeID, string searchText = "")
        {
            if (callback == null)
            {
                return;
            }
            ModelInfo.GetPanorama((kvp) =>
            {
                if (kvp.Key == false)
                {
                    callback(null);
                }
                else
                {
                    List<PanoramaItemModel> list = new List<PanoramaItemModel>(kvp.Value.list);
                    // 搜索
                    if (!string.IsNullOrEmpty(searchText))
                    {
                        string lowerText = searchText.ToLower();
                        list = list.FindAll((item) => item.name.ToLower().Contains(lowerText));
                    }
                    // 房间类型筛选
                    if (roomTypeID != "1" && roomTypeID != "0")
                    {
                        list = list.FindAll((item) => item.room_type_id == roomTypeID);
                    }

                    // 风格类型筛选
                    if (styleTypeID != "1" && styleTypeID != "0")
                    {
                        list = list.FindAll((item) => item.style_type_id == styleTypeID);
                    }

                    callback(list);
                }
            });
        }

        /// <summary>
        /// 获取随机默认方案标题
        /// </summary>
        /// <param name="callback">回调方法.</param>
        public static void GetDefaultPanoramaTitle(Action<string> callback)
        {
            if (callback == null)
            {
                return;
            }
            ModelInfo.GetPanoramaTitle((kvp) =>
            {
                if (kvp.Key && kvp.Value != null && kvp.Value.list != null && kvp.Value.list.Count > 0)
                {
                    int length = kvp.Value.list.Count;
                    int index = UnityEngine.Random.Range(0, length);
                    PanoramaTitleItemModel model = kvp.Value.list[index];
                    string title = model != null ? model.name : string.Empty;
                    callback(title);
                }
                else
                {
                    callback(string.Empty);
                }
            });
        }
        #endregion

        #region RealEstate Governing
        /// <summary>
        /// Gets all real estates.
        /// </summary>
        /// <param name="callback">回调.</param>
        private static void _GetAllRealEstates(Action<List<RealEstateItemModel>> callback)
        {
            if (callback == null)
            {
                return;
            }
            ModelInfo.GetRealEstate((kvp) =>
            {
                List<RealEstateItemModel> list = new List<RealEstateItemModel>();
                if (kvp.Key == false || kvp.Value.list == null)
                {
                    callback(list);
                }
                else
                {
                    foreach (RealEstateDictItemModel model in kvp.Value.list)
                    {
                        if (model.list != null)
                        {
                            list.AddRange(model.list);
                        }
                    }
                    callback(list);
                }
            });
        }

        /// <summary>
        /// Gets the real estates from city.
        /// </summary>
        /// <param name="city">City.</param>
        /// <param name="callback">Callback.</param>
        public static void GetRealEstatesFromCity(CityItemModel city, Action<List<RealEstateItemModel>> callback)
        {
            if (callback == null)
            {
                return;
            }
            if (city.id == "1")
            {
                _GetAllRealEstates(callback);
                return;
            }
            ModelInfo.GetRealEstate((kvp) =>
            {
                List<RealEstateItemModel> list = new List<RealEstateItemModel>();
                if (kvp.Key == false || kvp.Value.list == null)
                {
                    callback(list);
                }
                else
                {
                    foreach (RealEstateDictItemModel model in kvp.Value.list)
                    {
                        if (model.city_id == city.id)
                        {
                            if (model.list != null)
                            {
                                list.AddRange(model.list);
                            }
                            break;
                        }
                    }
                    callback(list);
                }
            });

        }
        #endregion

        #region Seam Governing
        /// <summary>
        /// 获取所有的缝子
        /// </summary>
        /// <param name="callback">回调.</param>
        public static void GetAllSeams(Action<List<SeamItemModel>> callback)
        {
            if (callback == null)
            {
                return;
            }
            ModelInfo.GetSeam((kvp) =>
            {
                List<SeamItemModel> list = new List<SeamItemModel>();
                if (kvp.Key == false || kvp.Value.list == null)
                {
                    callback(list);
                }
                else
                {
                    foreach (SeamDictItemModel model in kvp.Value.list)
                    {
                        if (model.list != null)
                        {
                            list.AddRange(model.list);
                        }
                    }
                    callback(list);
                }
            });
        }

        /// <summary>
        /// 获取缝子分类中的缝子
        /// </summary>
        /// <param name="category">分类.</param>
        /// <param name="callback">回调.</param>
        public static void GetSeamsFromCategory(SeamCategoryItemModel category, Action<List<SeamItemModel>> callback)
        {
            if (callback == null)
            {
                return;
            }
            ModelInfo.GetSeam((kvp) =>
            {
                List<SeamItemModel> list = new List<SeamItemModel>();
                if (kvp.Key == false || kvp.Value.list == null)
                {
                    callback(list);
                }
                else
                {
                    foreach (SeamDictItemModel  model in kvp.Value.list)
                    {
                        if (model.category_id == category.id)
                        {
                            if (model.list != null)
                            {
                                list.AddRange(model.list);
                            }
                            break;
                        }
                    }
                    callback(list);
                }
            });
        }
        #endregion

        #region Fitting Governing
        /// <summary>
        /// Gets the fitting from product.
        /// </summary>
        /// <param name="product">Product.</param>
        /// <param name="callback">Callback.</param>
        public static void GetFittingFromProduct(GoodsCommonItemModel product, Action<List<ProductFittingItemModel>> callback)
        {
            if (callback == null)
            {
                return;
            }
            ModelInfo.GetProductFitting((kvp) =>
            {
                List<ProductFittingItemModel> list = new List<ProductFittingItemModel>();
                if (kvp.Key == false || kvp.Value.list == null)
                {
                    callback(list);
                }
                else
                {
                    foreach (ProductFittingDictItemModel model in kvp.Value.list)
                    {
                        if (model.goods_commonid == product.goods_commonid)
                        {
                            if (model.list != null)
                            {
                                list.AddRange(model.list);
                            }
                            break;
                        }
                    }
                    callback(list);
                }
            });
        }
        #endregion 

        #region Cases Governing
        /// <summary>
        /// Gets the cases.
        /// </summary>
        /// <param name="roomType">Room type.</param>
        /// <param name="styleType">Style type.</param>
        /// <param name="callback">Callback.</param>
        public static void GetCases(RoomTypeItemModel roomType, StyleTypeItemModel styleType, Action<List<CasesItemModel>> callback)
        {
            if (callback == null)
            {
                return;
            }
            ModelInfo.GetCases((kvp) =>
            {
                List<CasesItemModel> list = new List<CasesItemModel>();
                if (kvp.Key == false || kvp.Value.list == null)
                {
                    callback(list);
                }
                else
                {
                    if (roomType.id == "1" && styleType.id == "1")
                    {
                        // All types are found
                        list.AddRange(kvp.Value.list);
                    }
                    else if (roomType.id == "1" && styleType.id != "1")
                    {
                        // All room types are found
                        foreach (CasesItemModel model in kvp.Value.list)
                        {
                            if (model.style_type_id == styleType.id)
                            {
                                list.Add(model);
                            }
                        }
                    }
                    else if (roomType.id != "1" && styleType.id == "1")
                    {
                        // 匹配所有的风格类型
                        foreach (CasesItemModel model in kvp.Value.list)
                        {
                            if (model.room_type_id == roomType.id)
                            {
                                list.Add(model);
                            }
                        }
                    }
                    else
                    {
                        // 匹配指定的类型
                        foreach (CasesItemModel model in kvp.Value.list)
                        {
                            if (model.room_type_id == roomType.id && model.style_type_id == styleType.id)
                            {
                                list.Add(model);
                            }
                        }
                    }
                    callback(list);
                }
            });
        }
        #endregion
    }
}
