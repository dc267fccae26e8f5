/*
 * Describes one VR panorama and manages its local copy: seven JPEG files, a thumbnail and six
 * directional faces, kept in a per-id folder under AppConfig.PanoramaDirectory. Download or
 * SaveAssetToCache fill that folder, IsDownloaded counts its files, and LoadAssetFromCache turns
 * one face back into a texture. Open loads the additive "Pano" scene and hands the six faces to
 * its camera's PanoSettings; Close unloads that scene again. The remaining methods fetch the
 * linked products and seams, build a QR code, and share the panorama's url or thumbnail.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace com.sytelor
{
    /// <summary>
    /// VR全景数据模型
    /// </summary>
    public class PanoramaItemModel : ItemModel
    {
        /// <summary>
        /// <para>ID</para>
        /// </summary>
        public string id;

        /// <summary>
        /// <para>硬装ID</para>
        /// </summary>
        public string[] product_ids;

        /// <summary>
        /// <para>软装ID</para>
        /// </summary>
        public string[] seam_ids;

        /// <summary>
        /// <para>房间类型ID</para>
        /// </summary>
        public string room_type_id;

        /// <summary>
        /// <para>风格类型ID</para>
        /// </summary>
        public string style_type_id;

        /// <summary>
        /// <para>名称</para>
        /// </summary>
        public string name;

        /// <summary>
        /// <para>点击次数</para>
        /// </summary>
        public string clicks;

        /// <summary>
        /// <para>目录名</para>
        /// </summary>
        public string dir;

        /// <summary>
        /// <para>创建时间</para>
        /// </summary>
        public string creation_time;

        /// <summary>
        /// <para>URL</para>
        /// </summary>
        public string url;

        //------------------Extend-----------------//

        public PanoramaItemModel() { }

        /// <summary>
        /// <para>获取缓存目录</para>
        /// </summary>
        public string GetCacheDir()
        {
            //目录不存在则创建
            string localDir = AppConfig.PanoramaDirectory + id + "/";
            // Every cache method gets its folder through here, so calling any of them creates the
            // folder as a side effect. This includes CleanAssetFromCache, which creates the folder
            // just before deleting it.
            if (!Directory.Exists(localDir))
            {
                Directory.CreateDirectory(localDir);
            }

            // The path ends with "/" so callers can append file names directly, e.g. localDir +
            // "Front.jpg".
            return localDir;
        }

        /// <summary>
        /// <para>获取创建时间</para>
        /// </summary>
        /// <returns></returns>
        public string GetCreationTime()
        {
            // The raw creation_time string is passed unchanged, and all format handling happens
            // inside DateTimeUtility.
            return DateTimeUtility.ConvertToUniversalTime(creation_time);
        }

        /// <summary>
        /// <para>获取二维码数据流</para>
        /// </summary>
        public void GetQRCode(System.Action<Texture2D> callback)
        {
            // With a null callback the method returns without querying the store info.
            if (callback == null) return;

            // The QR code always encodes url at 512x512. The two branches differ only in whether
            // the store's logo is embedded.
            ModelInfo.GetStoreInfo(delegate (KeyValuePair<bool, StoreInfoResponseModel> kvp)
            {
                // When store info is present, the QR code is built only after GetLogo answers with
                // the logo texture.
                if (kvp.Value != null)
                {
                    //获取企业Logo
                    kvp.Value.GetLogo(delegate (Texture2D logo)
                    {
                        callback.Invoke(QRCodeUtility.Encode(logo, url, 512, 512));
                    });
                }
                else //本地缓存中没有企业信息，生成没有Logo的二维码
                {
                    callback.Invoke(QRCodeUtility.Encode(url, 512, 512));
                }
            });
        }

        /// <summary>
        /// <para>获取缩影图数据流</para>
        /// </summary>
        public void GetThumbnail(System.Action<Texture2D> callback)
        {
            // dir is the panorama's remote folder, so the thumbnail is addressed as that folder
            // plus "Thumbnail.jpg". LoadImageImmediate receives both this path and the local
            // folder from GetCacheDir.
            string fileName = Path.Combine(dir, "Thumbnail.jpg");
            AssetUtility.LoadImageImmediate(GetCacheDir(), fileName, callback);
        }

        /// <summary>
        /// <para>是否支持VR</para>
        /// </summary>
        /// <returns></returns>
        public bool IsSupportVR()
        {
            // Both conditions must hold. A device with a gyroscope but a screen that
            // ResolutionUtility does not treat as wide still returns false.
            return SystemInfo.supportsGyroscope && ResolutionUtility.IsWideScreen;
        }

        /// <summary>
        /// <para>是否已下载</para>
        /// </summary>
        /// <returns></returns>
        public bool IsDownloaded()
        {
            // GetCacheDir creates the folder if it is absent, so a panorama that was never
            // downloaded leaves an empty folder behind and is decided by the file count.
            string localDir = GetCacheDir();

            if (!Directory.Exists(localDir)) return false;
            string[] files = Directory.GetFiles(localDir);
            // Complete means exactly seven files: the thumbnail plus the six faces written by
            // SaveAssetToCache or Download. Six files, or seven plus a stray extra file, both
            // count as not downloaded.
            if (files != null && files.Length == 7)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 获取关联的硬装列表
        /// </summary>
        /// <param name="callback"></param>
        public void GetProductList(System.Action<List<GoodsCommonItemModel>> callback)
        {
            // Without a callback nothing is fetched.
            if (callback == null) return;

            // The result starts as an empty list, so every early exit still answers with an empty
            // list and never with null.
            List<GoodsCommonItemModel> productList = new List<GoodsCommonItemModel>();

            if (product_ids == null || product_ids.Length < 1)
            {
                callback.Invoke(productList);
                return;
            }

            // Matching runs inside the GetAllProducts callback, so the result arrives whenever
            // that call answers.
            ModelManager.GetAllProducts(delegate (List<GoodsCommonItemModel> products)
            {
                if (products == null)
                {
                    callback.Invoke(productList);
                    return;
                }

                // Results keep the order of the full product list, not the order of product_ids.
                // For example, ids {"B","A"} matched against products [A, B, C] yield [A, B]. A
                // repeated id does not produce a repeated item.
                List<string> ids = new List<string>(product_ids);
                productList = products.FindAll(delegate (GoodsCommonItemModel item)
                {
                    return ids.Contains(item.goods_commonid);
                });

                callback.Invoke(productList);
            });
        }

        /// <summary>
        /// 获取关联的软装列表
        /// </summary>
        /// <param name="callback"></param>
        public void GetSeamList(System.Action<List<SeamItemModel>> callback)
        {
            if (callback == null) return;

            // Works like GetProductList, but matches seams by item.id instead of goods_commonid.
            List<SeamItemModel> seamList = new List<SeamItemModel>();

            if (seam_ids == null || seam_ids.Length < 1)
            {
                callback.Invoke(seamList);
                return;
            }

            ModelManager.GetAllSeams(delegate (List<SeamItemModel> seams)
            {
                if (seams == null)
                {
                    callback.Invoke(seamList);
                    return;
                }

                // As with products, results follow the order of the full seam list.
                List<string> ids = new List<string>(seam_ids);
                seamList = seams.FindAll(delegate (SeamItemModel item)
                {
                    return ids.Contains(item.id);
                });

                callback.Invoke(seamList);
            });
        }

        /// <summary>
        /// <para>分享到微信好友</para>
        /// </summary>
        public void ShareToWeChat()
        {
            // The thumbnail is passed as a path under dir, not as a path in the local cache
            // folder.
            string path = Path.Combine(dir, "Thumbnail.jpg");
            // The title suffix is the current room scene's name when one is set, otherwise the
            // fixed "-VR全景". For example, a scene named Kitchen gives productName + "-Kitchen".
            string suffix = AppConfig.CurrentRoomSceneInstance != null ? "-" + AppConfig.CurrentRoomSceneInstance.name : "-VR全景";
            Singleton<ShareManager>.Instance.ShareUrlToWeChatFriend(path, name, url, Application.productName + suffix);
        }

        /// <summary>
        /// <para>分享到微信朋友圈</para>
        /// </summary>
        public void ShareToWeChatMoment()
        {
            // Uses the same path and title rules as ShareToWeChat; only the ShareManager target
            // differs.
            string path = Path.Combine(dir, "Thumbnail.jpg");
            string suffix = AppConfig.CurrentRoomSceneInstance != null ? "-" + AppConfig.CurrentRoomSceneInstance.name : "-VR全景";
            Singleton<ShareManager>.Instance.ShareUrlToWeChatMoment(path, name, url, Application.productName + suffix);
        }

        /// <summary>
        /// <para>分享到QQ</para>
        /// </summary>
        public void ShareToQQ()
        {
            // Uses the same path and title rules as ShareToWeChat, but sends to QQ.
            string path = Path.Combine(dir, "Thumbnail.jpg");
            string suffix = AppConfig.CurrentRoomSceneInstance != null ? "-" + AppConfig.CurrentRoomSceneInstance.name : "-VR全景";
            Singleton<ShareManager>.Instance.ShareUrlToQQ(path, name, url, Application.productName + suffix);
        }

        /// <summary>
        /// <para>分享到浏览器</para>
        /// </summary>
        public void ShareToBrowser()
        {
            // Only the url is used here; no title or thumbnail is built.
            NativeManager.OpenURL(url);
        }

        /// <summary>
        /// <para>保存图片到相册</para>
        /// </summary>
        /// <param name="tex2D">The tex D.</param>
        public void ShareToAlbum(Texture2D tex2D)
        {
            // The name gets a 14-digit local timestamp accurate to the second, so saves made
            // within the same second share one file name.
            string fileName = name + "_" + System.DateTime.Now.ToString("yyyyMMddHHmmss");
            Singleton<ShareManager>.Instance.ShareImageToAlbum(tex2D, fileName);
        }

        #region Asset

        /// <summary>
        /// 保存资源缓存到本地
        /// </summary>
        public void SaveAssetToCache(byte[] thumbnailBytes, byte[] frontBytes, byte[] backBytes, byte[] leftBytes, byte[] rightBytes, byte[] upBytes, byte[] downBytes)
        {
            //首先检测目录是否存在
            string localDir = GetCacheDir();
            if (!Directory.Exists(localDir)) Directory.CreateDirectory(localDir);

            // The seven writes run inside the Loom.RunAsync delegate, so this method can return
            // before any file exists. IsDownloaded or LoadAssetFromCache called right afterwards
            // may see a partial folder. The file names must equal the PanoramaImageType names plus
            // ".jpg", or LoadAssetFromCache will not find them.
            Loom.RunAsync(delegate ()
            {
                //Thumbnail
                File.WriteAllBytes(localDir + "Thumbnail.jpg", thumbnailBytes);
                //Front
                File.WriteAllBytes(localDir + "Front.jpg", frontBytes);
                //Back
                File.WriteAllBytes(localDir + "Back.jpg", backBytes);
                //Left
                File.WriteAllBytes(localDir + "Left.jpg", leftBytes);
                //Right
                File.WriteAllBytes(localDir + "Right.jpg", rightBytes);
                //Up
                File.WriteAllBytes(localDir + "Up.jpg", upBytes);
                //Down
                File.WriteAllBytes(localDir + "Down.jpg", downBytes);
            });
        }

        /// <summary>
        /// 获取指定图片
        /// </summary>
        public Texture2D LoadAssetFromCache(PanoramaImageType type)
        {
            string localDir = GetCacheDir();
            // The file name is the enum member's name plus ".jpg". For example,
            // PanoramaImageType.Up maps to "Up.jpg", which matches what SaveAssetToCache and
            // Download write.
            string localFile = localDir + type.ToString() + ".jpg";

            // A missing face returns null instead of throwing, and _Open passes that null straight
            // on to PanoSettings.
            if (!Directory.Exists(localDir) || !File.Exists(localFile)) return null;

            // The 4x4 size is only a placeholder, because LoadImage resizes the texture to the
            // JPEG's real dimensions. No mipmaps are created.
            Texture2D tex2D = new Texture2D(4, 4, TextureFormat.RGB24, false);
            byte[] imgBytes = File.ReadAllBytes(localFile);
            tex2D.LoadImage(imgBytes);
            // Clamp stops sampling from wrapping to the opposite edge, which would otherwise show
            // lines where neighbouring faces meet.
            tex2D.wrapMode = TextureWrapMode.Clamp;
            return tex2D;
        }

        /// <summary>
        /// 清除本地缓存资源
        /// </summary>
        public void CleanAssetFromCache()
        {
            string localDir = GetCacheDir();
            // Deletes the folder and every file in it; the next GetCacheDir call recreates it
            // empty.
            if (Directory.Exists(localDir)) Directory.Delete(localDir, true);
        }

        /// <summary>
        /// 下载资源
        /// </summary>
        public void Download(System.Action<float> onProgress)
        {
            // This counter is shared by all seven progress closures through ref. It holds how many
            // files have reported completion.
            int downloaded = 0;

            // The seven downloads start back to back without waiting for each other, so their
            // progress callbacks may interleave. Each callback folds into the same overall figure.
            AssetUtility.DownloadDataAsync(GetCacheDir(), dir, "Thumbnail.jpg", null, delegate (float progress)
            {
                _Download(ref downloaded, progress, onProgress);
            }, false);

            AssetUtility.DownloadDataAsync(GetCacheDir(), dir, "Front.jpg", null, delegate (float progress)
            {
                _Download(ref downloaded, progress, onProgress);
            }, false);

            AssetUtility.DownloadDataAsync(GetCacheDir(), dir, "Back.jpg", null, delegate (float progress)
            {
                _Download(ref downloaded, progress, onProgress);
            }, false);

            AssetUtility.DownloadDataAsync(GetCacheDir(), dir, "Left.jpg", null, delegate (float progress)
            {
                _Download(ref downloaded, progress, onProgress);
            }, false);

            AssetUtility.DownloadDataAsync(GetCacheDir(), dir, "Right.jpg", null, delegate (float progress)
            {
                _Download(ref downloaded, progress, onProgress);
            }, false);

            AssetUtility.DownloadDataAsync(GetCacheDir(), dir, "Up.jpg", null, delegate (float progress)
            {
                _Download(ref downloaded, progress, onProgress);
            }, false);

            AssetUtility.DownloadDataAsync(GetCacheDir(), dir, "Down.jpg", null, delegate (float progress)
            {
                _Download(ref downloaded, progress, onProgress);
            }, false);
        }

        /// <summary>
        /// 下载进度统一回调
        /// </summary>
        private void _Download(ref int downloaded, float progress, System.Action<float> onProgress)
        {
            // Overall progress is finished files plus this file's fraction, divided by seven. For
            // example, with 2 files done and this one at 0.5, p = (2 + 0.5) / 7 ≈ 0.357. p is
            // computed before the counter moves, so the report at progress 1 gives (2 + 1) / 7 ≈
            // 0.429, and only then does downloaded become 3.
            float p = (downloaded + progress) / 7f;
            if (progress >= 1) downloaded++;
            if (onProgress != null) onProgress.Invoke(p);
        }

        #endregion

        #region VR

        /// <summary>
        /// <para>打开VR全景</para>
        /// </summary>
        /// <param name="onPregress">进度回调</param>
        public void Open(System.Action<float> onPregress = null)
        {
            // The work runs as a coroutine under CoroutineManager, so Open returns at once. The
            // faces are assigned only after the loading loop finishes.
            CoroutineManager.Excute(_Open(onPregress));
        }

        private IEnumerator _Open(System.Action<float> onPregress = null)
        {
            // Additive loading keeps the current scenes alive beneath the panorama. Close unloads
            // "Pano" by this same name.
            AsyncOperation ao = SceneManager.LoadSceneAsync("Pano", LoadSceneMode.Additive);
            // Progress is reported once per frame while loading, then once more after isDone so
            // the caller sees the final value.
            while (!ao.isDone)
            {
                if (onPregress != null) onPregress.Invoke(ao.progress);
                yield return new WaitForEndOfFrame();
            }
            if (onPregress != null) onPregress.Invoke(ao.progress);

            //注入图片数据
            GameObject[] roots = SceneManager.GetSceneByName("Pano").GetRootGameObjects();
            // Only a root object named exactly "Pano Camera" is used. The loop stops at the first
            // match whether or not that object carries a PanoSettings.
            foreach (GameObject go in roots)
            {
                if (go.name == "Pano Camera")
                {
                    PanoSettings ps = go.GetComponent<PanoSettings>();
                    if (ps != null)
                    {
                        // The faces are read synchronously from the cache folder within this
                        // frame, so any face not yet downloaded arrives as null.
                        Texture2D frontTex2D = LoadAssetFromCache(PanoramaImageType.Front);
                        Texture2D backTex2D = LoadAssetFromCache(PanoramaImageType.Back);
                        Texture2D leftTex2D = LoadAssetFromCache(PanoramaImageType.Left);
                        Texture2D rightTex2D = LoadAssetFromCache(PanoramaImageType.Right);
                        Texture2D upTex2D = LoadAssetFromCache(PanoramaImageType.Up);
                        Texture2D downTex2D = LoadAssetFromCache(PanoramaImageType.Down);

                        // The six faces are passed in the order front, back, left, right, up,
                        // down.
                        ps.Set(frontTex2D, backTex2D, leftTex2D, rightTex2D, upTex2D, downTex2D);
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// <para>关闭VR全景</para>
        /// </summary>
        public void Close(System.Action<float> onPregress = null)
        {
            // Like Open, this returns immediately while the unloading continues in a coroutine.
            CoroutineManager.Excute(_Close(onPregress));
        }

        private IEnumerator _Close(System.Action<float> onPregress = null)
        {
            // This unloads the additive "Pano" scene loaded by _Open and reports progress per
            // frame in the same way.
            AsyncOperation ao = SceneManager.UnloadSceneAsync("Pano");
            while (!ao.isDone)
            {
                if (onPregress != null) onPregress.Invoke(ao.progress);
                yield return new WaitForEndOfFrame();
            }
            if (onPregress != null) onPregress.Invoke(ao.progress);

            // Once the scene is gone, assets that are no longer referenced can be freed. This
            // includes the face textures created by LoadAssetFromCache, provided nothing else
            // holds them.
            Resources.UnloadUnusedAssets();
        }

        #endregion
    }
}
