/*
 * Describes one paving type and fetches its three textures: thumbnail, mask and gap. Each public
 * Download and Get pair passes a file name, an AppConfig folder and an AssetType to _Download or
 * _Load; the AssetType picks both the official resource folder and the CacheManager list.
 * _Download skips files that FileUtility reports as cached at this model's version. _Load answers
 * from CacheManager's in-memory list first; otherwise it loads the file and hands it to
 * _AddToCache, which applies per-type texture settings. Official types resolve names against the
 * official resource folders, while other types treat the stored string as a URL.
 */
using System.IO;
using UnityEngine;

namespace com.sytelor
{
    /// <summary>
    /// 铺装类型数据模型
    /// </summary>
    public class PavingTypeItemModel : ItemModel
    {
        /// <summary>
        /// 铺装类型资源类型
        /// </summary>
        private enum AssetType
        {
            /// <summary>
            /// Thumbnail
            /// </summary>
            Thumbnail = 0, 

            /// <summary>
            /// Mask
            /// </summary>
            Mask = 1, 

            /// <summary>
            /// Gap
            /// </summary>
            Gap = 2
        }

        /// <summary>
        /// <para>铺装类型ID (产品组合ID)</para>
        /// </summary>
        public string product_type_id;

        /// <summary>
        /// <para>铺装风格分类ID</para>
        /// </summary>
        public string category_id;

        /// <summary>
        /// <para>铺装类型名称</para>
        /// </summary>
        public string name;

        /// <summary>
        /// <para>材质(标清)</para>
        /// </summary>
        public string shader_name;

        /// <summary>
        /// <para>材质(高清)</para>
        /// </summary>
        public string method_name;

        /// <summary>
        /// <para>是否重复, 1为是, 0为否</para>
        /// </summary>
        public string mask_repeat;

        /// <summary>
        /// <para>是否开启mipmap, 1为是, 0为否</para>
        /// </summary>
        public string mask_mipmap;

        /// <summary>
        /// <para>图片通道数量(灰度1, 色块2, 主色透明3)</para>
        /// </summary>
        public string display_channel_number;

        /// <summary>
        /// <para>主色偏移</para>
        /// </summary>
        public string main_offset;

        /// <summary>
        /// <para>第1拼接色偏移</para>
        /// </summary>
        public string red_offset;

        /// <summary>
        /// <para>第1拼接色自旋转</para>
        /// </summary>
        public string red_rotation;

        /// <summary>
        /// <para>第2拼接色偏移</para>
        /// </summary>
        public string green_offset;

        /// <summary>
        /// <para>第2拼接色自旋转</para>
        /// </summary>
        public string green_rotation;

        /// <summary>
        /// <para>第3拼接色偏移</para>
        /// </summary>
        public string blue_offset;

        /// <summary>
        /// <para>第3拼接色自旋转</para>
        /// </summary>
        public string blue_rotation;

        /// <summary>
        /// <para>遮罩平铺</para>
        /// </summary>
        public string mask_scale_times;

        /// <summary>
        /// <para>遮罩偏移</para>
        /// </summary>
        public string mask_offset;

        /// <summary>
        /// <para>遮罩转动</para>
        /// </summary>
        public string mask_rotation;

        /// <summary>
        /// <para>缝隙平铺</para>
        /// </summary>
        public string gap_scale_times;

        /// <summary>
        /// <para>缝隙偏移</para>
        /// </summary>
        public string gap_offset;

        /// <summary>
        /// <para>缝隙转动</para>
        /// </summary>
        public string gap_rotation;

        /// <summary>
        /// <para>遮罩图名称</para>
        /// </summary>
        public string mask_texture_name;

        /// <summary>
        /// <para>缝隙图名称</para>
        /// </summary>
        public string gap_texture_name;

        /// <summary>
        /// <para>缩略图名称</para>
        /// </summary>
        public string thumbnail_name;

        /// <summary>
        /// <para>铺装面积</para>
        /// </summary>
        public string paving_area;

        /// <summary>
        /// <para>版本</para>
        /// </summary>
        public string version;

        /// <summary>
        /// <para>是否官方铺装</para>
        /// </summary>
        public bool is_official = false;

        public PavingTypeItemModel() { }

        /// <summary>
        /// 遮罩图是否Mipmap
        /// </summary>
        public bool GetMaskTextureMipmap()
        {
            // Only the exact string "1" enables mipmaps; "0", "true" and null all give false.
            if (mask_mipmap == "1") return true;
            return false;
        }

        /// <summary>
        /// 遮罩图循环模式
        /// </summary>
        public TextureWrapMode GetMaskTextureWrapMode()
        {
            // Likewise, only "1" means Repeat, and anything else, including null, gives Clamp.
            if (mask_repeat == "1") return TextureWrapMode.Repeat;
            return TextureWrapMode.Clamp;
        }

        #region Thumbnail

        /// <summary>
        /// 下载铺装类型缩略图
        /// </summary>
        /// <param name="callback">缩略图下载成功时回调</param>
        public void DownloadThumbnail(System.Action callback)
        {
            // Mask and Gap follow this same pattern, each with its own AppConfig folder.
            _Download(thumbnail_name, AppConfig.PavingThumbnailImageDirectory, AssetType.Thumbnail, callback);
        }

        /// <summary>
        /// 获取铺装类型缩略图
        /// </summary>
        /// <param name="callback">获取缩略图成功时回调</param>
        public void GetThumbnail(System.Action<Texture2D> callback)
        {
            // Uses the same folder as DownloadThumbnail, so _Load can find what _Download stored.
            _Load(thumbnail_name, AppConfig.PavingThumbnailImageDirectory, AssetType.Thumbnail, callback);
        }

        #endregion

        #region Mask

        /// <summary>
        /// 下载铺装类型遮罩图
        /// </summary>
        /// <param name="callback">遮罩图下载成功时回调</param>
        public void DownloadMaskTexture(System.Action callback)
        {
            _Download(mask_texture_name, AppConfig.PavingMaskImageDirectory, AssetType.Mask, callback);
        }

        /// <summary>
        /// 获取铺装类型遮罩图
        /// </summary>
        /// <param name="callback">获取遮罩图成功时回调</param>
        public void GetMaskTexture(System.Action<Texture2D> callback)
        {
            _Load(mask_texture_name, AppConfig.PavingMaskImageDirectory, AssetType.Mask, callback);
        }

        #endregion

        #region Gap

        /// <summary>
        /// 下载铺装类型缝隙图
        /// </summary>
        /// <param name="callback">缝隙图下载成功时回调</param>
        public void DownloadGapTexture(System.Action callback)
        {
            _Download(gap_texture_name, AppConfig.PavingGapImageDirectory, AssetType.Gap, callback);
        }

        /// <summary>
        /// 获取铺装类型缝隙图
        /// </summary>
        /// <param name="callback">获取缝隙图成功时回调</param>
        public void GetGapTexture(System.Action<Texture2D> callback)
        {
            _Load(gap_texture_name, AppConfig.PavingGapImageDirectory, AssetType.Gap, callback);
        }

        #endregion

        /// <summary>
        /// 铺装资源统一下载入口
        /// </summary>
        /// <param name="assetNameOrURL">资源名称或URL</param>
        /// <param name="localDir">本地缓存目录</param>
        /// <param name="assetType">资源类型</param>
        /// <param name="callback">下载成功时回调</param>
        private void _Download(string assetNameOrURL, string localDir, AssetType assetType, System.Action callback)
        {
            // An empty name means this type has no such texture, and the callback still fires as
            // if the download had finished.
            if (string.IsNullOrEmpty(assetNameOrURL))
            {
                if (callback != null) callback.Invoke();
                return;
            }

            // Official names are used as given. For other types the stored value is a URL, and
            // only its last segment names the cached file; for example, "assets/mask/m1.png" gives
            // "m1.png".
            string name = is_official ? assetNameOrURL : Path.GetFileName(assetNameOrURL);
            // A file cached at the same version skips the download, while a different version
            // string triggers a new download.
            if (FileUtility.IsCached(localDir, name, version))
            {
                if (callback != null) callback.Invoke();
                return;
            }

            //官方铺装从官方资源目录下载, 否则直接使用URL
            if (is_official)
            {
                // The official folder layout is fetched first, and the download URL is built only
                // inside this callback.
                ModelInfo.GetOfficialResourceDir(delegate (System.Collections.Generic.KeyValuePair<bool, OfficialResourceDirResponseModel> kvp)
                {
                    // On a failed lookup the callback is not invoked on this path.
                    if (!kvp.Key) return;

                    string resDir = string.Empty;
                    // Each AssetType reads its own field of the folder response: paving_thumbnail,
                    // paving_mask or paving_gap.
                    switch (assetType)
                    {
                        case AssetType.Thumbnail:
                            resDir = kvp.Value.paving_thumbnail;
                            break;
                        case AssetType.Mask:
                            resDir = kvp.Value.paving_mask;
                            break;
                        case AssetType.Gap:
                            resDir = kvp.Value.paving_gap;
                            break;
                    }

                    // Path.Combine uses the platform separator, which is a backslash on Windows,
                    // so the replace below keeps the URL valid. For example, "paving\mask\m1.png"
                    // becomes "paving/mask/m1.png".
                    string url = Path.Combine(resDir, assetNameOrURL);
                    //统一使用正斜杠
                    url = url.Replace("\\", "/");

                    // version is passed along with the download; it is the same value that
                    // IsCached checked above.
                    AssetUtility.DownloadDataAsync(localDir, url, version, callback);
                });
            }
            else
            {
                // Non-official types download straight from the stored URL.
                AssetUtility.DownloadDataAsync(localDir, assetNameOrURL, version, callback);
            }
        }

        /// <summary>
        /// 铺装资源统一加载入口
        /// </summary>
        /// <param name="assetNameOrURL">资源名称或URL</param>
        /// <param name="localDir">本地缓存目录</param>
        /// <param name="assetType">资源类型</param>
        /// <param name="callback">加载成功时回调</param>
        private void _Load(string assetNameOrURL, string localDir, AssetType assetType, System.Action<Texture2D> callback)
        {
            // With a null callback nothing is loaded or cached.
            if (callback == null) return;

            // A missing texture name answers null immediately.
            if (string.IsNullOrEmpty(assetNameOrURL))
            {
                callback.Invoke(null);
                return;
            }

            // Cache keys drop both folder and extension, so "tiles/m1.png" and "other/m1.jpg" both
            // become "m1". Two types with the same base name therefore share one cached texture
            // per AssetType.
            string keyName = Path.GetFileNameWithoutExtension(assetNameOrURL);
            Texture2D cacheTex2D = null;
            //尝试从缓存中读取
            switch (assetType)
            {
                case AssetType.Thumbnail:
                    // When no key matches, Find returns a default KeyValuePair whose Value is
                    // null, which sends the lookup on to the file path below.
                    cacheTex2D = Singleton<CacheManager>.Instance.PavingThumbnailList.Find(delegate (System.Collections.Generic.KeyValuePair<string, Texture2D> kvp)
                    {
                        return kvp.Key == keyName;
                    }).Value;
                    break;
                case AssetType.Mask:
                    cacheTex2D = Singleton<CacheManager>.Instance.PavingMaskList.Find(delegate (System.Collections.Generic.KeyValuePair<string, Texture2D> kvp)
                    {
                        return kvp.Key == keyName;
                    }).Value;
                    break;
                case AssetType.Gap:
                    cacheTex2D = Singleton<CacheManager>.Instance.PavingGapList.Find(delegate (System.Collections.Generic.KeyValuePair<string, Texture2D> kvp)
                    {
                        return kvp.Key == keyName;
                    }).Value;
                    break;
            }

            // A cache hit answers synchronously during this call, touching neither the disk nor
            // the official folder lookup.
            if (cacheTex2D != null)
            {
                callback.Invoke(cacheTex2D);
            }
            else //否则从本地缓存目录读取
            {
                //官方铺装从官方资源目录加载, 否则直接使用URL
                if (is_official)
                {
                    ModelInfo.GetOfficialResourceDir(delegate (System.Collections.Generic.KeyValuePair<bool, OfficialResourceDirResponseModel> kvp)
                    {
                        // Unlike _Download, a failed lookup here still answers, with null.
                        if (!kvp.Key)
                        {
                            callback.Invoke(null);
                            return;
                        }

                        string resDir = string.Empty;
                        switch (assetType)
                        {
                            case AssetType.Thumbnail:
                                resDir = kvp.Value.paving_thumbnail;
                                break;
                            case AssetType.Mask:
                                resDir = kvp.Value.paving_mask;
                                break;
                            case AssetType.Gap:
                                resDir = kvp.Value.paving_gap;
                                break;
                        }

                        string url = Path.Combine(resDir, assetNameOrURL);
                        //统一使用正斜杠
                        url = url.Replace("\\", "/");

                        // The loaded texture goes through _AddToCache instead of straight to the
                        // caller.
                        AssetUtility.LoadImageImmediate(localDir, url, delegate (Texture2D tex2D)
                        {
                            _AddToCache(assetType, keyName, tex2D, callback);
                        }, version);
                    });
                }
                else
                {
                    // This follows the same route as the official branch, but uses the stored URL
                    // directly.
                    AssetUtility.LoadImageImmediate(localDir, assetNameOrURL, delegate (Texture2D tex2D)
                    {
                        _AddToCache(assetType, keyName, tex2D, callback);
                    }, version);
                }
            }
        }

        /// <summary>
        /// 添加纹理图片到缓存
        /// </summary>
        private void _AddToCache(AssetType assetType, string keyName, Texture2D tex2D, System.Action<Texture2D> callback)
        {
            // Texture settings are applied once, when a texture enters the cache. Thumbnails get
            // no mipmaps and Clamp, masks use this model's mask_mipmap and mask_repeat, and gaps
            // get mipmaps and Repeat. A later cache hit for the same key returns the texture as it
            // was first configured.
            switch (assetType)
            {
                case AssetType.Thumbnail:
                    {
                        Singleton<CacheManager>.Instance.AddPavingThumbnailToCache(keyName, TextureUtility.Setting(tex2D, false, TextureWrapMode.Clamp));
                        // The caller receives the entry read back from the cache list under
                        // keyName, not tex2D itself, so it gets whatever CacheManager holds for
                        // that key.
                        callback.Invoke(Singleton<CacheManager>.Instance.PavingThumbnailList.Find(delegate (System.Collections.Generic.KeyValuePair<string, Texture2D> kvp)
                        {
                            return kvp.Key == keyName;
                        }).Value);
                        break;
                    }
                case AssetType.Mask:
                    {
                        Singleton<CacheManager>.Instance.AddPavingMaskToCache(keyName, TextureUtility.Setting(tex2D, GetMaskTextureMipmap(), GetMaskTextureWrapMode()));
                        callback.Invoke(Singleton<CacheManager>.Instance.PavingMaskList.Find(delegate (System.Collections.Generic.KeyValuePair<string, Texture2D> kvp)
                        {
                            return kvp.Key == keyName;
                        }).Value);
                        break;
                    }
                case AssetType.Gap:
                    {
                        Singleton<CacheManager>.Instance.AddPavingGapToCache(keyName, TextureUtility.Setting(tex2D, true, TextureWrapMode.Repeat));
                        callback.Invoke(Singleton<CacheManager>.Instance.PavingGapList.Find(delegate (System.Collections.Generic.KeyValuePair<string, Texture2D> kvp)
                        {
                            return kvp.Key == keyName;
                        }).Value);
                        break;
                    }
            }
        }
    }
}
