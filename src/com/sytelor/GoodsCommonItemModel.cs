/*
 * Holds one product record and turns its ids and image file names into seam, favorite and type
 * lookups, textures and downloads, all through callbacks. Each image file name passes through
 * _GetProductImageURL, which asks ModelInfo for the user's image directory, and then to
 * AssetUtility to load or download it. Thumbnail and 1024 textures go into the shared CacheManager
 * lists keyed by goods_name, so a repeat request for the same product skips loading. Every getter
 * returns early on a null callback, while the Download methods run with or without one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using LitJson;

namespace com.sytelor
{
	public class GoodsCommonItemModel : ItemModel
	{
		/// <summary>
		/// Matched against each favorite's goods_commonid in IsInFavorite.
		/// </summary>
		public string goods_commonid;
		/// <summary>
		/// Also the cache key for this product's textures; records with the same name share cached
		/// images.
		/// </summary>
		public string goods_name;
		public string goods_price;
		public string goods_horizontal;
		public string goods_vertical;
		public string goods_size;
		public string goods_stcids;
		public string goods_class_name;
		/// <summary>
		/// Matched against ProductTypeItemModel.id in GetProductType.
		/// </summary>
		public string goods_common_use;
		/// <summary>
		/// Thumbnail file name; when null or empty, DownloadThumbnail finishes at once.
		/// </summary>
		public string goods_min_image;
		public string goods_big_image;
		/// <summary>
		/// Base name for the _256 and _1024 variants and for the full-size original.
		/// </summary>
		public string goods_original_image_name;
		/// <summary>
		/// Text encoded into the QR code.
		/// </summary>
		public string goods_url;
		public List<string> case_list;
		public List<string> seam_id_list;
		
		public GoodsCommonItemModel () {
		}
		
		/// <summary>
		/// Results follow seam_id_list order; ids with no matching seam are skipped, and a repeated
		/// id adds the same seam again. A null or empty id list, or a null seam list, yields an
		/// empty list, never null.
		/// </summary>
		public void GetSeamList (Action<List<SeamItemModel>> callback) {
			if (callback == null) {
				return;
			}
			
			var finalList = new List<SeamItemModel>();
			if (seam_id_list == null || seam_id_list.Count < 1) {
				callback(finalList);
				return;
			}
			
			ModelManager.GetAllSeams(list => {
				if (list == null) {
					callback(finalList);
					return;
				}
				
				foreach (var id in seam_id_list) {
					SeamItemModel item = list.Find(m => m.id == id);
					if (item != null) {
						finalList.Add(item);
					}
				}
				
				callback(finalList);
			});
		}
		
		public string GetCategoryName () {
			return goods_class_name;
		}
		
		#region favorite
		
		/// <summary>
		/// Reports true only when the favorites fetch succeeded, returned a list, and that list has
		/// an entry with this goods_commonid; any failure reports false.
		/// </summary>
		public void IsInFavorite (Action<bool> callback) {
			if (callback == null) {
				return;
			}
			
			ModelInfo.GetGoodsFavorite(kvp => {
				if (kvp.Key == false || kvp.Value.list == null) {
					callback(false);
					return;
				}
				
				callback(kvp.Value.list.Exists(item => {
					return (item.goods_commonid == goods_commonid);
				}));
			}, false);
		}
		
		#endregion
		
		#region image
		
		/// <summary>
		/// Waits for the thumbnail, then builds a 512 by 512 QR texture from it and goods_url.
		/// </summary>
		public void GetQRCode (Action<UnityEngine.Texture2D> callback) {
			if (callback == null) {
				return;
			}
			
			GetThumbnail(thumbnail => {
				callback(QRCodeUtility.Encode(thumbnail, goods_url, 512, 512));
			});
		}
		
		/// <summary>
		/// Reports null when the product-type fetch fails and an empty string when no type id
		/// equals goods_common_use, so callers can tell the two apart.
		/// </summary>
		public void GetProductType (Action<string> callback) {
			if (callback == null) {
				return;
			}
			
			ModelInfo.GetProductType(kvp => {
				if (kvp.Key == false) {
					callback(null);
					return;
				}
				
				ProductTypeItemModel model = kvp.Value.list.Find(item => {
					return (item.id == goods_common_use);
				});
				string name = (model == null) ? string.Empty : model.name;
				callback(name);
			}, false);
		}
		
		#region download
		
		/// <summary>
		/// With no thumbnail name, or the file already in ProductImageDirectory, the callback runs
		/// at once; otherwise it is handed, possibly null, to the download.
		/// </summary>
		public void DownloadThumbnail (Action callback) {
			if (string.IsNullOrEmpty(goods_min_image) || 
				FileUtility.IsCached(AppConfig.ProductImageDirectory, goods_min_image)) {
				if (callback != null) {
					callback();
				}
				return;
			}
			
			_GetProductImageURL(goods_min_image, url => {
				string downloadDir = AppConfig.ProductImageDirectory;
				AssetUtility.DownloadDataAsync(downloadDir, url, null, callback);
			});
		}
		
		#endregion
		
		#region thumbnail
		
		public void GetThumbnail (Action<UnityEngine.Texture2D> callback) {
			if (callback == null) {
				return;
			}
			
			// Find on key/value pairs returns a default pair with a null Value when no key
			// matches, so a miss shows up as null here.
			UnityEngine.Texture2D tex2D = Singleton<CacheManager>.Instance.ProductThumbnailList.Find(kvp => {
				return (kvp.Key == goods_name);
			}).Value;
			if (tex2D != null) {
				callback(tex2D);
				return;
			}
			
			_GetImage(goods_min_image, thumbnail => {
				// The texture is cached first and then read back, so the callback gets the entry
				// the cache holds for goods_name.
				Singleton<CacheManager>.Instance.AddProductThumbnailToCache(goods_name, 
					thumbnail.Setting(false, UnityEngine.TextureWrapMode.Clamp)
				);
				callback(Singleton<CacheManager>.Instance.ProductThumbnailList.Find(kvp => {
					return (kvp.Key == goods_name);
				}).Value);
			});
		}
		
		public void GetThumbnailUrl (Action<string> callback) {
			_GetProductImageURL(goods_min_image, callback);
		}
		
		#endregion
		
		#region thumbnail_256
		
		public void GetThumbnail_256 (Action<UnityEngine.Texture2D> callback) {
			if (callback == null) {
				return;
			}
			
			// The suffix keeps this texture apart from the plain thumbnail, which lives in the
			// same cache list under goods_name.
			string nameKey = goods_name + "_256";
			UnityEngine.Texture2D tex2D = Singleton<CacheManager>.Instance.ProductThumbnailList.Find(kvp => {
				return (kvp.Key == nameKey);
			}).Value;
			if (tex2D != null) {
				callback(tex2D);
				return;
			}
			
			// Replace swaps every '.', so "oak.jpg" becomes "oak_256.jpg".
			_GetImage(goods_original_image_name.Replace (".", "_256."), thumbnail => {
				Singleton<CacheManager>.Instance.AddProductThumbnailToCache(nameKey, 
					thumbnail.Setting(false, UnityEngine.TextureWrapMode.Clamp)
				);
				callback(Singleton<CacheManager>.Instance.ProductThumbnailList.Find(kvp => {
					return (kvp.Key == nameKey);
				}).Value);
			});
		}
		
		/// <summary>
		/// Same cache check and download as DownloadThumbnail, for the _256 file and with no
		/// empty-name check.
		/// </summary>
		public void DownloadImage_256 (Action callback) {
			string filename = goods_original_image_name.Replace (".", "_256.");
			if (FileUtility.IsCached(AppConfig.ProductImageDirectory, filename)) {
				if (callback != null) {
					callback();
				}
				return;
			}
			
			_GetProductImageURL(filename, url => {
				string downloadDir = AppConfig.ProductImageDirectory;
				AssetUtility.DownloadDataAsync(downloadDir, url, null, callback);
			});
		}
		
		#endregion
		
		#region thumbnail_1024
		
		/// <summary>
		/// As DownloadImage_256, for the _1024 file.
		/// </summary>
		public void DownloadImage_1024 (Action callback) {
			string filename = goods_original_image_name.Replace (".", "_1024.");
			if (FileUtility.IsCached(AppConfig.ProductImageDirectory, filename)) {
				if (callback != null) {
					callback();
				}
				return;
			}
			
			_GetProductImageURL(filename, url => {
				string downloadDir = AppConfig.ProductImageDirectory;
				AssetUtility.DownloadDataAsync(downloadDir, url, null, callback);
			});
		}
		
		#endregion
		
		#region big_image
		
		/// <summary>
		/// The big image is not cached, so each call loads it again.
		/// </summary>
		public void GetImage_512 (Action<UnityEngine.Texture2D> callback) {
			if (callback == null) {
				return;
			}
			
			_GetImage(goods_big_image, tex2d => {
				callback(tex2d.Setting(false, UnityEngine.TextureWrapMode.Clamp));
			});
		}
		
		#endregion
		
		#region original_image
		
		public void GetImage_1024 (Action<UnityEngine.Texture2D> callback) {
			if (callback == null) {
				return;
			}
			
			// Large textures use ProductImageList, separate from the thumbnail list, so goods_name
			// can be the key in both.
			UnityEngine.Texture2D cache_tex2d = Singleton<CacheManager>.Instance.ProductImageList.Find(kvp => {
				return (kvp.Key == goods_name);
			}).Value;
			if (cache_tex2d != null) {
				callback(cache_tex2d);
				return;
			}
			
			_GetImage(goods_original_image_name.Replace (".", "_1024."), tex2d => {
				// A null texture means the _1024 file did not load; the original is loaded instead
				// and cached under the same key, so later calls hit the cache either way.
				if (tex2d == null) {
					GetOriginalImage(originalTex2D => {
						// Unlike thumbnails, large textures get Repeat wrapping and true as the
						// first Setting argument.
						Singleton<CacheManager>.Instance.AddProductImageToCache(goods_name, 
							originalTex2D.Setting(true, UnityEngine.TextureWrapMode.Repeat)
						);
						callback(Singleton<CacheManager>.Instance.ProductImageList.Find(kvp => {
							return (kvp.Key == goods_name);
						}).Value);
					});
				} else {
					Singleton<CacheManager>.Instance.AddProductImageToCache(goods_name, 
						tex2d.Setting(true, UnityEngine.TextureWrapMode.Repeat)
					);
					callback(Singleton<CacheManager>.Instance.ProductImageList.Find(kvp => {
						return (kvp.Key == goods_name);
					}).Value);
				}
			});
		}
		
		public void GetOriginalImage (Action<UnityEngine.Texture2D> callback) {
			if (callback == null) {
				return;
			}
			
			_GetImage(goods_original_image_name, callback);
		}
		
		public void GetOriginalImageUrl (Action<string> callback) {
			_GetProductImageURL(goods_original_image_name, callback);
		}
		
		#endregion
		
		#region case_image
		
		public void GetCaseThumbnail (string url, Action<UnityEngine.Texture2D> callback) {
			if (callback == null) {
				return;
			}
			
			// GetExtension keeps the dot, so for "room.png" it gives ".png" and the url becomes
			// "room_512.png"; every occurrence of that text is replaced.
			string extension = System.IO.Path.GetExtension(url);
			url = url.Replace(extension, "_512" + extension);
			AssetUtility.LoadImage(AppConfig.ProductCaseImageDirectory, url, tex2d => {
				callback(tex2d.Setting(false, UnityEngine.TextureWrapMode.Clamp));
			}, null, false);
		}
		
		public void GetCaseImage (string url, Action<UnityEngine.Texture2D> callback) {
			if (callback == null) {
				return;
			}
			
			AssetUtility.LoadImage(AppConfig.ProductCaseImageDirectory, url, tex2d => {
				callback(tex2d.Setting(false, UnityEngine.TextureWrapMode.Clamp));
			}, null, false);
		}
		
		#endregion
		
		/// <summary>
		/// All product texture getters load through here, from ProductImageDirectory.
		/// </summary>
		private void _GetImage (string filename, Action<UnityEngine.Texture2D> callback) {
			_GetProductImageURL(filename, url => {
				AssetUtility.LoadImageImmediate(AppConfig.ProductImageDirectory, url, callback, null);
			});
		}
		
		private void _GetProductImageURL (string filename, Action<string> callback) {
			if (callback == null) {
				return;
			}
			
			ModelInfo.GetUserResource(kvp => {
				if (kvp.Key == false) {
					// A failed resource lookup passes null on as the url.
					callback(null);
					return;
				}
				
				string url = System.IO.Path.Combine(kvp.Value.product_image_dir, filename);
				// Path.Combine joins with a backslash on Windows, so "images" and "oak.jpg" give
				// "images\oak.jpg"; this turns it into "images/oak.jpg".
				url = url.Replace("\\", "/");
				callback(url);
			}, false);
		}
		
		#endregion
	}
}
