/*
 * Represents one house layout scene and manages its assets. It builds display text and images,
 * checks whether the hotspot map bundle and every room scene of the house are on disk, downloads
 * what is missing or outdated, and opens rooms or the hotspot map. Nearly every method first
 * fetches a shared listing through ModelInfo (room scenes, resource directories, house or style
 * types) and answers through a callback. A failed fetch therefore arrives as null, false, 0 or a
 * progress of 1. Download state lives in two fields that callers poll.
 */
namespace com.sytelor
{
	using System;
	using System.IO;

	using UnityEngine;
	using LitJson;

	public class HouseSceneItemModel : ItemModel
	{
		public string id;
		public string name;
		public string small_image_name;
		public string large_image_name;
		public string asset_name;
		public string style_type_id;
		public string house_type_id;
		public string real_estate_id;
		public string square;
		public string version;
		public string update_time;
		
		/// <summary>
		/// Fraction of room downloads finished, from 0 to 1. It moves in steps of 1/count and is
		/// set straight to 1 whenever nothing needs downloading.
		/// </summary>
		private float _downloadProgress;
		/// <summary>
		/// Set when Download starts. Cleared once progress passes 0.99 or a branch ends early.
		/// </summary>
		private bool _isDownloading;
		
		public float GetDownloadProgress ()
		{
			return _downloadProgress;
		}
		
		public bool IsDownloading ()
		{
			return _isDownloading;
		}
		
		public int GetRecentOpenTimestamp ()
		{
			var scene = ClientInfo.FindScene (SceneType.HouseScene, id);
			// A missing record shows up as an empty ID or "0", and both give 0 instead of the
			// stored timestamp.
			return !string.IsNullOrEmpty (scene.ID) && scene.ID != "0" ? scene.RecentOpenTimestamp : 0;
		}
		
		// ----------------------------- 获取属性值 -----------------------------
		public string GetName ()
		{
			return name;
		}
		
		public void GetDisplayName (Action<string> callback)
		{
			if (callback == null) {
				return;
			}
			
			// House types are fetched first, and style types only after they succeed; either
			// failure yields null.
			ModelInfo.GetHouseType (kvpSpace => {
				if (!kvpSpace.Key) {
					callback (null);
					return;
				}
			
				ModelInfo.GetStyleType (kvpStyle => {
					if (!kvpStyle.Key) {
						callback (null);
						return;
					}
				
					var space = kvpSpace.Value.list.Find (item => item.id == house_type_id);
					var style = kvpStyle.Value.list.Find (item => item.id == style_type_id);
					if (style != null && space != null) {
						// For example, square "90" with both ids matched gives "90m² - Modern -
						// Two-bed"; if either id has no match, only "90m²" is returned.
						callback (string.Format ("{0}m² - {1} - {2}", square, style.name, space.name));
					} else {
						callback (string.Format ("{0}m²", square));
					}
				}, false);
			}, false);
		}
		
		public string GetUpdateTime ()
		{
			return DateTimeUtility.ConvertToUniversalTime (update_time);
		}
		
		// 获取户型缩略图
		public void GetThumbnail (Action<Texture2D> callback)
		{
			// 尝试从缓存中获取
			var pair = Singleton<CacheManager>.Instance.HouseSceneThumbnailList.Find (kvp => kvp.Key == name);
			// A cache miss gives an entry whose Value is null, so loading continues below.
			var thumbnail = pair.Value;
			if (thumbnail != null) {
				if (callback != null) {
					callback (thumbnail);
				}
				return;
			}
			
			ModelInfo.GetOfficialResourceDir (kvp => {
				// 加载失败
				if (!kvp.Key) {
					if (callback != null) {
						callback (null);
					}
				
					return;
				}
				
				var path = Path.Combine (kvp.Value.house_small_image, small_image_name);
				// Path.Combine can join with a backslash on Windows, so the separator is
				// normalised to forward slashes.
				path = path.Replace ("\\", "/");
				
				AssetUtility.LoadImageImmediate (AppConfig.HouseTypeSmallImageDirectory, path, tex2D => {
					// 添加房型图缩略图到缓存列表
					Singleton<CacheManager>.Instance.AddHouseSceneThumbnailToCache (name,
						TextureUtility.Setting (tex2D, false, TextureWrapMode.Clamp));
					
					// 加载成功
					if (callback != null) {
						// 返回缓存中的图像，因为需要强一致性
						var p = Singleton<CacheManager>.Instance.HouseSceneThumbnailList.Find (kvpItem => kvpItem.Key == name);
						callback (p.Value);
					}
				}, version);
			}, false);
		}
		
		// 获取户型大图
		public void GetLargeImage (Action<Texture2D> callback)
		{
			ModelInfo.GetOfficialResourceDir (kvp => {
				// 加载失败
				if (!kvp.Key) {
					if (callback != null) {
						callback (null);
					}
				
					return;
				}
				
				var path = Path.Combine (kvp.Value.house_large_image, large_image_name);
				path = path.Replace ("\\", "/");
				
				// Unlike the thumbnail, the large image is not cached here, so each call loads it
				// again.
				AssetUtility.LoadImage (AppConfig.HouseTypeLargeImageDirectory, path, tex2D => {
					// 加载成功
					if (callback != null) {
						callback (TextureUtility.Setting (tex2D, false, TextureWrapMode.Clamp));
					}
				}, version, false);
			}, false);
		}
		
		// 是否已下载户型
		public void IsDownloaded (Action<bool> callback)
		{
			if (callback == null) {
				return;
			}
			
			if (IsDownloadedHotspotMap ()) {
				ModelInfo.GetRoomScene (kvp => {
					if (!kvp.Key) {
						callback (false);
						return;
					}
				
					if (kvp.Value.list != null) {
						var dict = kvp.Value.list.Find (item => item.house_scene_id == id);
						if (dict != null && dict.room_list != null) {
							// 找出含有缓存的场景
							var caches = dict.room_list.FindAll (item => item.IsDownloaded ());
							// A house with an empty room_list counts as downloaded, since 0 of 0
							// rooms matches.
							callback (caches.Count == dict.room_list.Count ? true : false);
						} else {
							callback (false);
						}
					} else {
						callback (false);
					}
				}, false);
			} else {
				callback (false);
			}
		}
		
		// 是否已下载热点图
		public bool IsDownloadedHotspotMap ()
		{
			var assetName = asset_name.ToLower ();
			// Scans from the current version down to 0 and accepts any copy. For example,
			// "House.bundle" with version "3" checks house_v3.bundle, then house_v2.bundle, and so
			// on. Every dot gets the suffix, and a non-numeric version makes int.Parse throw.
			for (var i = int.Parse (version); i >= 0; i--) {
				var filePath = AppConfig.HouseTypeAssetDirectory + assetName.Replace (".", string.Format ("_v{0}.", i));
				if (File.Exists (filePath)) {
					return true;
				}
			}
			
			return false;
		}
		
		// 检查是否更新热点图
		public bool HasUpdateHotspotMap ()
		{
			if (!IsDownloadedHotspotMap ()) {
				return false;
			}
			
			var assetName = asset_name.ToLower ();
			var filePath = AppConfig.HouseTypeAssetDirectory + assetName.Replace (".", string.Format ("_v{0}.", version));
			// True when an older copy exists but the file for the current version does not.
			return !File.Exists (filePath);
		}
		
		// 获取场景使用数量
		public void UsageCount (Action<int> callback)
		{
			if (callback == null) {
				return;
			}
			
			ModelInfo.GetRoomScene (kvp => {
				if (!kvp.Key) {
					callback (0);
					return;
				}
				
				if (kvp.Value.list != null) {
					var dict = kvp.Value.list.Find (item => item.house_scene_id == id);
					var count = 0;
					if (dict != null && dict.room_list != null) {
						// The use_num strings are parsed and summed, so "2" and "5" give 7.
						dict.room_list.ForEach (item => count += int.Parse (item.use_num));
						callback (count);
					} else {
						callback (0);
					}
				} else {
					callback (0);
				}
			}, false);
		}
		
		// 是否有更新
		public void HasUpdate (Action<bool> callback)
		{
			if (callback == null) {
				return;
			}
			
			// A newer hotspot map alone is enough to report an update. Room updates are checked
			// only when every room is already downloaded.
			if (HasUpdateHotspotMap ()) {
				callback (true);
			} else {
				IsDownloaded (isDownloaded => {
					if (isDownloaded) {
						ModelInfo.GetRoomScene (kvp => {
							if (!kvp.Key) {
								callback (false);
								return;
							}
						
							if (kvp.Value.list != null) {
								var dict = kvp.Value.list.Find (item => item.house_scene_id == id);
								if (dict != null && dict.room_list != null) {
									var updates = dict.room_list.Find (item => item.HasUpdate () == true);
									callback (updates != null ? true : false);
								} else {
									callback (false);
								}
							} else {
								callback (false);
							}
						}, false);
					} else {
						callback (false); // 如果没有全部下载的话，就不判断是否有更新了
					}
				});
			}
		}
		
		// ----------------------------- 资源操作 -----------------------------
		// 下载户型
		public void Download (Action<float> onProgress)
		{
			_isDownloading = true;
			
			// The hotspot map download gets no progress callback, so it never counts toward
			// _downloadProgress, and nothing here waits for it to finish.
			if (!IsDownloadedHotspotMap () || HasUpdateHotspotMap ()) {
				_DownloadHotspotMap (null);
			}
			
			ModelInfo.GetRoomScene (kvp => {
				if (!kvp.Key) {
					_downloadProgress = 1f;
					_isDownloading = false;
					if (onProgress != null) {
						onProgress (1f);
					}
					return;
				}
				
				if (kvp.Value.list != null) {
					var dict = kvp.Value.list.Find (item => item.house_scene_id == id);
					if (dict != null && dict.room_list != null) {
						// A fully downloaded house fetches only rooms that have updates; otherwise
						// only rooms not yet downloaded are fetched.
						IsDownloaded (isDownloaded => {
							if (isDownloaded) {
								HasUpdate (isNeedUpdate => {
									if (isNeedUpdate) {
										var updates = dict.room_list.FindAll (item => item.HasUpdate () == true);
										// HasUpdate can be true because of the hotspot map alone,
										// which leaves no room to update, so progress jumps to 1.
										if (updates == null || updates.Count == 0) {
											_downloadProgress = 1f;
											_isDownloading = false;
											if (onProgress != null) {
												onProgress (1f);
											}
											return;
										}
										
										var downloaded = 0f;
										var count = updates.Count;
										foreach (var item in updates) {
											item.Download (value => {
												// Only completion reports count. With 4 rooms,
												// progress goes 0.25, 0.5, 0.75, 1 as each room
												// finishes, and partial values are ignored.
												if (value >= 1f) {
													downloaded += value;
													_downloadProgress = downloaded / count;
													if (onProgress != null) {
														onProgress (_downloadProgress);
													}
													
													if (_downloadProgress > 0.99f) {
														_isDownloading = false;
													}
												}
											});
										}
									} else {
										_downloadProgress = 1f;
										_isDownloading = false;
										if (onProgress != null) {
											onProgress (1f);
										}
									}
								});
							} else {
								var updates = dict.room_list.FindAll (item => !item.IsDownloaded ());
								if (updates == null || updates.Count == 0) {
									_downloadProgress = 1f;
									_isDownloading = false;
									if (onProgress != null) {
										onProgress (1f);
									}
									return;
								}
								
								var downloaded = 0f;
								var count = updates.Count;
								foreach (var item in updates) {
									item.Download (value => {
										if (value >= 1f) {
											downloaded += value;
											_downloadProgress = downloaded / count;
											if (onProgress != null) {
												onProgress (_downloadProgress);
											}
											
											if (_downloadProgress > 0.99f) {
												_isDownloading = false;
											}
										}
									});
								}
							}
						});
					} else {
						_downloadProgress = 1f;
						_isDownloading = false;
						if (onProgress != null) {
							onProgress (1f);
						}
					}
				} else {
					_downloadProgress = 1f;
					_isDownloading = false;
					if (onProgress != null) {
						onProgress (1f);
					}
				}
			}, false);
		}
		
		// 关闭当前场景
		public void CloseRoomScene (Action onEnded)
		{
			// When no room scene is open, onEnded is never invoked.
			if (AppConfig.CurrentRoomSceneInstance != null) {
				AppConfig.CurrentRoomSceneInstance.Close (onEnded);
			}
		}
		
		// 打开户型场景指定的房间场景
		public void OpenRoomScene (string roomSceneCode, Action<GameObject> callback = null)
		{
			ModelInfo.GetRoomScene (kvp => {
				if (!kvp.Key) {
					if (callback != null) {
						callback (null);
					}
					return;
				}
					
				var dict = kvp.Value.list.Find (item => item.house_scene_id == id);
				var instance = dict != null && dict.room_list != null ? dict.room_list.Find (item => item.code == roomSceneCode) : null;
				if (instance == null) {
					if (callback != null) {
						callback (null);
					}
					return;
				}
				// Recorded before opening so that CloseRoomScene and PanoramaAddRequestModel read
				// this room as the current one.
				AppConfig.CurrentRoomSceneInstance = instance;
				instance.Open (callback);
			}, false);
		}
		
		// 打开热点图 
		public void OpenHotspotMap (UnityEngine.Transform parent, Action<GameObject> callback = null)
		{
			ModelInfo.GetOfficialResourceDir (kvp => {
				if (!kvp.Key) {
					if (callback != null) {
						callback (null);
					}
					return;
				}
				
				AssetUtility.LoadAssetBundleImmediate (AppConfig.HouseTypeAssetDirectory, kvp.Value.house_asset,
					asset_name, version, obj => {
					if (obj == null) {
						if (callback != null) {
							callback (null);
						}
						return;
					}
					
					// The clone is parented and its local transform reset, so it sits at the
					// parent's origin with no rotation and unit scale.
					var instance = UnityEngine.Object.Instantiate (obj) as GameObject;
					var t = instance.transform;
					t.SetParent (parent);
					t.localPosition = Vector3.zero;
					t.localRotation = Quaternion.identity;
					t.localScale = Vector3.one;
					
					if (callback != null) {
						callback (instance);
					}
				});
			}, false);
		}
		
		// ----------------------------- 文件操作 -----------------------------
		// 下载热点图
		private void _DownloadHotspotMap (Action<float> onProgress)
		{
			// A failed directory lookup reports 0, but Download passes a null callback, so nothing
			// hears it there.
			ModelInfo.GetOfficialResourceDir (kvp => {
				if (!kvp.Key) {
					if (onProgress != null) {
						onProgress (0f);
					}
					return;
				}
				
				AssetUtility.DownloadAssetBundle (AppConfig.HouseTypeAssetDirectory, kvp.Value.house_asset, 
					asset_name, version, onProgress, false);
			}, false);
		}
	}
}
