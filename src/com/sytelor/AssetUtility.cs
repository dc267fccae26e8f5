/*
 * Fetches remote files into a local cache directory and loads them back as WWW results, textures
 * or AssetBundle assets. Cached copies carry a version in their name: with version "1321",
 * "1.unity3d" is cached as "1_v1321.unity3d", and once a newer copy is stored every lower-numbered
 * copy is deleted. DownloadDataAsync uses WebClient objects kept in _webClientList so
 * ClearWebClientList can cancel them. The other loaders all pass through LoadFromCacheOrDownload,
 * which wraps the _LoadFromCacheOrDownload coroutine in a Task that is either queued with
 * DownloadManager or flagged to start at once. _urlList, shared by those coroutines, makes a
 * second request for a URL wait for the first and then read the cache.
 */
using System;
using System.IO;
using System.Collections;
using System.Net;
using System.Collections.Generic;
using UnityEngine;

namespace com.sytelor
{
    /// <summary>
    /// 资源加载工具类
    /// </summary>
    public sealed class AssetUtility
    {
        #region Web
        /// <summary>
        /// Clients with a download in flight; each is added right after its download starts and
        /// removed by its own completion handler.
        /// </summary>
        private static List<WebClient> _webClientList = new List<WebClient>();

        /// <summary>
        /// URLs currently being fetched by _LoadFromCacheOrDownload; a later request for a listed
        /// URL waits until it is removed.
        /// </summary>
        private static List<string> _urlList = new List<string>();

        /// <summary>
        /// 清除下载列表
        /// </summary>
        public static void ClearWebClientList()
        {
            if (_webClientList != null)
            {
                _webClientList.ForEach(item =>
                    {
                        // Cancelling raises each client's completion handler with a cancelled
                        // result, which takes the failure branch and disposes the client; the list
                        // itself is emptied here regardless.
                        item.CancelAsync();
                    });
                _webClientList.Clear();
            }
        }

        /// <summary>
        /// 异步下载数据
        /// </summary>
        /// <param name="localDir">AssetBundle下载目录</param>
        /// <param name="remoteDir">AssetBundle下载地址的绝对路径</param>
        /// <param name="assetName">Asset Name</param>
        /// <param name="version">版本号码以下划线开头，如1_v1321.unity3d</param>
        /// <param name="onProgress">进度处理回调</param>
        /// <param name="toLower">将assetName转变成小写格式</param>
        public static void DownloadDataAsync(string localDir, string remoteDir, string assetName, string version, Action<float> onProgress, bool toLower = true)
        {
            // Returns without calling onProgress when either part of the URL is missing.
            if (string.IsNullOrEmpty(remoteDir) || string.IsNullOrEmpty(assetName))
            {
                return;
            }

            //If I join "E:\AssetBundle" and "123.assetbundle" together,the result would be "E:\AssetBundle\123.assetbundle".
            string newAssetName = toLower ? assetName.ToLower() : assetName;
            // For example remoteDir "remote/ab" with assetName "Hero.unity3d" gives
            // "remote/ab/hero.unity3d" once lower-cased and slash-converted.
            string url = Path.Combine(remoteDir, newAssetName);
            url = url.Replace("\\", "/");  //puting the path together DO use backslash and I need to convert it to slash
            // onProgress is an Action<float>, so this binds to the progress-only overload, which
            // passes no finish callback.
            DownloadDataAsync(localDir, url, version, onProgress);
        }

        /// <summary>
        /// 异步下载数据
        /// </summary>
        /// <param name="localDir">下载目录</param>
        /// <param name="url"></param>
        /// <param name="onFinished"></param>
        public static void DownloadDataAsync(string localDir, string url, string version, Action onFinished)
        {
            DownloadDataAsync(localDir, url, version, null, onFinished);
        }

        /// <summary>
        /// 异步下载数据
        /// </summary>
        /// <param name="localDir"></param>
        /// <param name="url"></param>
        /// <param name="version">版本号码以下划线开头，如1_v1321.unity3d</param>
        /// <param name="onProgress"></param>
        public static void DownloadDataAsync(string localDir, string url, string version, Action<float> onProgress)
        {
            DownloadDataAsync(localDir, url, version, onProgress, null);
        }

        /// <summary>
        /// 异步下载数据
        /// </summary>
        /// <param name="localDir"></param>
        /// <param name="url"></param>
        /// <param name="version">版本号码以下划线开头，如1_v1321.unity3d</param>
        /// <param name="onProgress"></param>
        /// <param name="onFinished"></param>
        public static void DownloadDataAsync(string localDir, string url, string version, Action<float> onProgress, Action onFinished)
        {
            // Replace inserts the suffix before every '.', so "a.b.png" with version "2" becomes
            // "a_v2.b_v2.png". The same naming is rebuilt in Download, Load and
            // _CleanUnusedAssetFromCache and must stay identical there for cache hits and cleanup
            // to find the files.
            string cacheFileName = string.IsNullOrEmpty(version) ? Path.GetFileName(url) : Path.GetFileName(url).Replace(".", string.Format("_v{0}.", version));
            string localPath = Path.Combine(localDir, cacheFileName);

            // 缓存中存在，不需要下载
            if (File.Exists(localPath))
            {
                // A cache hit reports full progress and finishes synchronously, before this method
                // returns, without creating a client.
                if (onProgress != null)
                {
                    onProgress(1.0f);
                }

                if (onFinished != null)
                {
                    onFinished();
                }

                return;
            }

            WebClient webClient = new WebClient();
            // Held as a float so the progress division below yields a fraction rather than an
            // integer quotient.
            float dataBytesReceived = 0;
            webClient.DownloadDataCompleted += (sender, e) =>
                {
                    // Any zero-length file already at the target path is removed before the
                    // outcome is checked.
                    FileInfo cacheFile = new FileInfo(localPath);
                    if (cacheFile.Exists && cacheFile.Length < 1)
                    {
                        cacheFile.Delete();
                    }

                    // Only a non-empty, error-free result is cached; e.Error is tested first, so a
                    // failed or cancelled download never reads e.Result.
                    if (e.Error == null && e.Result != null && e.Result.Length > 0)
                    {
                        // Older versions are deleted before the new bytes are written; cleanup
                        // counts down from version minus one, so the file being written is never
                        // among them.
                        _CleanUnusedAssetFromCache(version, url, localDir);
                        // onFinished runs only after the file exists, so it may read the cache.
                        File.WriteAllBytes(localPath, e.Result);
                        if (onFinished != null)
                        {
                            onFinished.Invoke();
                        }
                        // The finished client is found by reference and dropped from the tracking
                        // list before disposal, so ClearWebClientList no longer reaches it.
                        WebClient tmpWebClient = _webClientList != null ? _webClientList.Find(item => item == webClient) : null;
                        if (tmpWebClient != null)
                        {
                            tmpWebClient.CancelAsync();
                            _webClientList.Remove(tmpWebClient);
                        }
                        webClient.Dispose();
                    }
                    else
                    {
                        // 下载失败（或被取消）：报错并释放，不再重新下载
                        dataBytesReceived = 0;
                        // When there is no error object (an empty result), the URL is logged
                        // instead.
                        Debug.LogError(e.Error != null ? e.Error.Message : url);
                        _webClientList.Remove(webClient);
                        webClient.Dispose();
                    }
                };
            webClient.DownloadProgressChanged += (sender, e) =>
                {
                    dataBytesReceived = e.BytesReceived;
                    // 服务器未给出长度时（-1）不报告进度
                    if (onProgress != null && e.TotalBytesToReceive > 0)
                    {
                        // For example, 512 of 2048 bytes reports 0.25.
                        onProgress(dataBytesReceived / e.TotalBytesToReceive);
                    }
                };
            // new Uri throws for a malformed or relative URL before the client is tracked.
            webClient.DownloadDataAsync(new Uri(url));
            // Tracked only after the download has started; the completion handler removes it
            // again.
            _webClientList.Add(webClient);
        }

        /// <summary>
        /// 立即开始下载
        /// </summary>
        /// <param name="localDir"></param>
        /// <param name="url"></param>
        /// <param name="version">版本号码以下划线开头，如1_v1321.unity3d</param>
        /// <param name="onProgress"></param>
        public static void DownloadImmediate(string localDir, string url, string version = null, Action<float> onProgress = null)
        {
            // Passing immediateStart true skips the DownloadManager queue.
            Download(localDir, url, version, onProgress, true);
        }

        /// <summary>
        /// 下载，如果存在则立即返回，否则下载
        /// </summary>
        /// <param name="localDir">下载目录</param>
        /// <param name="url">下载地址</param>
        /// <param name="version">版本号码以下划线开头，如1_v1321.unity3d</param>
        /// <param name="onProgress">进度回调</param>
        /// <param name="immediateStart">立即开始下载</param>
        public static void Download(string localDir, string url, string version = null, Action<float> onProgress = null, bool immediateStart = false)
        {
            if (string.IsNullOrEmpty(url))
            {
                return;
            }

            string cacheFileName = string.IsNullOrEmpty(version) ? Path.GetFileName(url) : Path.GetFileName(url).Replace(".", string.Format("_v{0}.", version));
            string localPath = Path.Combine(localDir, cacheFileName);

            // No WWW callback is given, so the bytes are only written to the cache. The completion
            // action deletes older versions just before a network download is written, and never
            // after a cache hit.
            LoadFromCacheOrDownload(url, localPath, null, onProgress, () =>
                {
                    // 清掉无用的Asset
                    _CleanUnusedAssetFromCache(version, url, localDir);
                }, immediateStart);
        }

        /// <summary>
        /// 协程下载AssetBundle
        /// </summary>
        /// <param name="localDir">下载目录</param>
        /// <param name="url">下载地址</param>
        /// <param name="version">版本号码以下划线开头，如1_v1321.unity3d</param>
        /// <param name="onProgress">进度回调</param>
        /// <param name="immediateStart">立即开始下载</param>
        public static IEnumerator Coroutine_Download(string localDir, string url, string version = null, Action<float> onProgress = null, bool immediateStart = false)
        {
            if (string.IsNullOrEmpty(url))
            {
                yield break;
            }

            // Download only creates or queues the task, so this coroutine ends on its first step
            // without waiting for the transfer.
            Download(localDir, url, version, onProgress, immediateStart);
        }

        /// <summary>
        /// 立即开始下载
        /// </summary>
        /// <param name="localDir"></param>
        /// <param name="remoteDir"></param>
        /// <param name="assetName">Asset Name</param>
        /// <param name="version">版本号码以下划线开头，如1_v1321.unity3d</param>
        /// <param name="onProgress"></param>
        public static void DownloadAssetBundleImmediate(string localDir, string remoteDir, string assetName, string version, Action<float> onProgress)
        {
            DownloadAssetBundle(localDir, remoteDir, assetName, version, onProgress, true);
        }

        /// <summary>
        /// 下载AssetBundle
        /// </summary>
        /// <param name="localDir">下载目录</param>
        /// <param name="remoteDir"></param>
        /// <param name="assetName">Asset Name</param>
        /// <param name="version">版本号码以下划线开头，如1_v1321.unity3d</param>
        /// <param name="onProgress"></param>
        /// <param name="immediateStart"></param>
        public static void DownloadAssetBundle(string localDir, string remoteDir, string assetName, string version, Action<float> onProgress, bool immediateStart = false)
        {
            // Returns silently, without calling onProgress, when the URL cannot be built.
            if (string.IsNullOrEmpty(remoteDir) || string.IsNullOrEmpty(assetName))
            {
                return;
            }

            //If I join "E:\AssetBundle" and "123.assetbundle" together,the result would be "E:\AssetBundle\123.assetbundle".
            string url = Path.Combine(remoteDir, assetName.ToLower());
            url = url.Replace("\\", "/");  //puting the path together DO use backslash and I need to convert it to slash

            // 开始AssetBundle下载
            Download(localDir, url, version, onProgress, immediateStart);
        }
        #endregion

        #region Image: local and web
        /// <summary>
        /// 立即开始加载
        /// </summary>
        /// <param name="localDir"></param>
        /// <param name="url"></param>
        /// <param name="callback"></param>
        /// <param name="version">版本号码以下划线开头，如1_v1321.png</param>
        public static void LoadImageImmediate(string localDir, string url, Action<Texture2D> callback, string version = null)
        {
            LoadImage(localDir, url, callback, version, true);
        }

        /// <summary>
        /// 加载图片
        /// </summary>
        /// <param name="localDir">本地路径</param>
        /// <param name="url">加载地址</param>
        /// <param name="callback">回调函数</param>
        /// <param name="version">版本号码以下划线开头，如1_v1321.png</param>
        /// <param name="immediateStart">立即开始下载</param>
        public static void LoadImage(string localDir, string url, Action<Texture2D> callback, string version = null, bool immediateStart = false)
        {
            // The texture is read inside the callback because Load's WWW is disposed as soon as
            // its callback returns; a failed load passes null through.
            Load(localDir, url, www =>
                {
                    if (callback != null)
                    {
                        Texture2D texture2D = www != null ? www.texture : null;
                        callback(texture2D);
                    }
                }, version, immediateStart);
        }
        #endregion

        #region AssetBundle

        /// <summary>
        /// 立即加载AssetBundle，如果本地不存在则去远程下载
        /// </summary>
        /// <param name="localDir">AssetBundle下载本地目录</param>
        /// <param name="remoteDir">AssetBundle远程地址的绝对路径</param>
        /// <param name="assetName">Asset Name</param>
        /// <param name="version">版本号码以下划线开头，如1_v1321.unity3d</param>
        /// <param name="callback">加载完成回调</param>
        public static void LoadAssetBundleImmediate(string localDir, string remoteDir, string assetName, string version, Action<UnityEngine.Object> callback)
        {
            LoadAssetBundle(localDir, remoteDir, assetName, version, callback, true);
        }

        /// <summary>
        /// 加载AssetBundle，如果本地缓存目录存在则从缓存目录中加载，否则去远程地址下载，加载完成之后会自动清理掉无用的文件
        /// </summary>
        /// <param name="localDir">AssetBundle本地缓存目录</param>
        /// <param name="remoteDir">AssetBundle远程地址的绝对路径</param>
        /// <param name="assetName">Asset Name</param>
        /// <param name="version">版本号码以下划线开头，如1_v1321.unity3d</param>
        /// <param name="callback">加载完成回调</param>
        /// <param name="immediateStart">立即开始下载并加载</param>
        public static void LoadAssetBundle(string localDir, string remoteDir, string assetName, string version, Action<UnityEngine.Object> callback, bool immediateStart = false)
        {
            // Unlike the download helpers, missing input still answers the callback, with null.
            if (string.IsNullOrEmpty(remoteDir) || string.IsNullOrEmpty(assetName))
            {
                if (callback != null)
                {
                    callback(null);
                }
                return;
            }

            //If I join "E:\AssetBundle" and "123.assetbundle" together,the result would be "E:\AssetBundle\123.assetbundle".
            string url = Path.Combine(remoteDir, assetName.ToLower());
            url = url.Replace("\\", "/");  //puting the path together DO use backslash and I need to convert it to slash

            // 加载AssetBundle
            Load(localDir, url, www =>
                {
                    if (callback != null)
                    {
                        if (www != null)
                        {
                            // The remote file name is lower-cased, but the asset is looked up by
                            // the original-case name before its first dot: "Hero.unity3d" gives
                            // "Hero".
                            _LoadAssetFromAssetBundle(assetName.Split('.')[0], www.assetBundle, callback);
                        }
                        else
                        {
                            callback(null);
                        }
                    }
                }, version, immediateStart);
        }
        #endregion

        #region LoadFromCacheOrDownload
        /// <summary>
        /// 立即开始执行
        /// </summary>
        /// <param name="localDir"></param>
        /// <param name="url"></param>
        /// <param name="callback"></param>
        /// <param name="version">版本号码以下划线开头，如1_v1321.unity3d</param>
        public static void LoadImmediate(string localDir, string url, Action<WWW> callback, string version = null)
        {
            Load(localDir, url, callback, version, true);
        }

        /// <summary>
        /// 加载资源，如果本地缓存目录存在则从缓存目录中加载，否则去远程地址下载，加载完成之后会自动清理掉无用的文件
        /// </summary>
        /// <param name="localDir"></param>
        /// <param name="url"></param>
        /// <param name="callback"></param>
        /// <param name="version">版本号码以下划线开头，如1_v1321.png|unity3d</param>
        /// <param name="immediateStart">是否立即执行脚本</param>
        public static void Load(string localDir, string url, Action<WWW> callback, string version = null, bool immediateStart = false)
        {
            // An empty URL reports null at once, before any task is created.
            if (string.IsNullOrEmpty(url))
            {
                if (callback != null)
                {
                    callback(null);
                }
                return;
            }

            string cacheFileName = string.IsNullOrEmpty(version) ? Path.GetFileName(url) : Path.GetFileName(url).Replace(".", string.Format("_v{0}.", version));
            string localPath = Path.Combine(localDir, cacheFileName);

            // onFinished is the version cleanup; it fires only after a successful network
            // download, right before the bytes are written to localPath.
            LoadFromCacheOrDownload(url, localPath, callback, null, () =>
                {
                    // 清掉无用的Asset
                    _CleanUnusedAssetFromCache(version, url, localDir);
                }, immediateStart);
        }

        /// <summary>
        /// 从缓存中加载，如果缓存不存在则去下载
        /// </summary>
        /// <param name="url">下载Url</param>
        /// <param name="localPath">缓存文件全路径</param>
        /// <param name="callback"></param>
        /// <param name="onProgress"></param>
        /// <param name="onFinished"></param>
        public static void LoadFromCacheOrDownloadImmediate(string url, string localPath, Action<WWW> callback, Action<float> onProgress = null, Action onFinished = null)
        {
            LoadFromCacheOrDownload(url, localPath, callback, onProgress, onFinished, true);
        }

        /// <summary>
        /// 从缓存中加载，如果缓存不存在则去下载
        /// </summary>
        /// <param name="url">下载Url</param>
        /// <param name="localPath">缓存文件全路径</param>
        /// <param name="callback"></param>
        /// <param name="onProgress"></param>
        /// <param name="onFinished"></param>
        /// <param name="immediateStart"></param>
        public static void LoadFromCacheOrDownload(string url, string localPath, Action<WWW> callback, Action<float> onProgress = null, Action onFinished = null, bool immediateStart = false)
        {
            // Calling _LoadFromCacheOrDownload only creates the iterator, and none of its body
            // runs until the Task steps it. When immediateStart is false the task is queued with
            // DownloadManager; otherwise only the flag given to Task governs its start.
            Task task = new Task(_LoadFromCacheOrDownload(url, localPath, callback, onProgress, onFinished), immediateStart);
            if (!immediateStart)
            {
                Singleton<DownloadManager>.Instance.Download(task);
            }
        }

        /// <summary>
        /// 清掉无用的文件缓存
        /// </summary>
        private static void _CleanUnusedAssetFromCache(string version, string url, string localDir)
        {
            // assetbundle添加版本号，当发生更新时，需删除上一个文件
            if (string.IsNullOrEmpty(version))
            {
                // Without a version there are no numbered copies to remove.
                return;
            }

            string cacheFileName = Path.GetFileName(url);
            // int.Parse needs a plain integer version and throws on anything else. For example,
            // version "3" for "1.unity3d" deletes 1_v2, 1_v1 and 1_v0 where present, never 1_v3.
            for (int i = int.Parse(version) - 1; i >= 0; --i)
            {
                string cacheFilePath = Path.Combine(localDir, cacheFileName.Replace(".", string.Format("_v{0}.", i)));
                if (File.Exists(cacheFilePath))
                {
                    File.Delete(cacheFilePath);
                }
            }
        }

        /// <summary>
        /// 加载资源
        /// </summary>
        /// <param name="url"></param>
        /// <param name="localPath"></param>
        /// <param name="callback"></param>
        /// <param name="onProgress"></param>
        /// <param name="onFinished"></param>
        /// <returns></returns>
        private static IEnumerator _LoadFromCacheOrDownload(string url, string localPath, Action<WWW> callback, Action<float> onProgress = null, Action onFinished = null)
        {
            string path = string.Empty;
            bool isWrite = false;
            // A cached file is read through a file URL and is never rewritten.
            if (FileUtility.IsCached(localPath))
            {
                path = FileUtility.AddFileProtocoPrefixTo(localPath);
                isWrite = false;
            }
            else
            {
                // Offline with no cached copy, the caller gets null and a short toast is shown.
                if (NetworkUtility.HasNetworkConnection)
                {
                    path = url;
                    isWrite = true;
                }
                else
                {
                    if (callback != null)
                    {
                        callback(null);
                    }
                    PopupsManager.ShowToastShortTime("联网失败，请检查网络连接是否正常！");
                    yield break;
                }

                // The waiting request then reads localPath as a file URL; if the first download
                // failed and wrote nothing, that load fails and this caller also gets null.
                if (_urlList.Contains(url))
                {
                    // 同一地址正在下载：等它结束后从缓存加载
                    while (_urlList.Contains(url))
                    {
                        yield return null;
                    }
                    path = FileUtility.AddFileProtocoPrefixTo(localPath);
                    isWrite = false;
                }
                // Added even for a request that waited, so a third request for the same URL keeps
                // waiting until this one ends too.
                _urlList.Add(url);
            }

            // Reached when the chosen source string is empty, such as an empty url with no cached
            // copy.
            if (string.IsNullOrEmpty(path))
            {
                if (callback != null)
                {
                    callback(null);
                }
                Debug.LogError("url或localPath不存在...");
                yield break;
            }
            // The using block disposes www after the callback returns, so callbacks must take what
            // they need (texture, assetBundle, bytes) before returning.
            using (WWW www = new WWW(path))
            {
                // Progress is reported once per frame while the request runs, then 1.0 once it is
                // done, whatever the outcome.
                while (!www.isDone)
                {
                    if (onProgress != null)
                    {
                        onProgress(www.progress);
                    }
                    yield return null;
                }

                if (onProgress != null)
                {
                    onProgress(1.0f);
                }

                if (string.IsNullOrEmpty(www.error))
                {
                    // Only network results are written; WriteToCache also refuses to overwrite an
                    // existing file.
                    if (isWrite)
                    {// 写入文件
                        if (onFinished != null)
                        {
                            onFinished();
                        }
                        FileUtility.WriteToCache(localPath, www.bytes);
                    }
                    if (callback != null)
                    {
                        callback(www);
                    }
                }
                else
                {
                    Debug.LogError(www.error);
                    if (callback != null)
                    {
                        callback(null);
                    }
                }

                // Runs for success and error alike, releasing any request waiting on this URL.
                if (_urlList.Contains(url))
                {
                    _urlList.Remove(url);
                }
            }
        }
        #endregion

        #region Private Func

        /// <summary>
        /// 加载AssetBundle内容
        /// </summary>
        /// <param name="assetName"></param>
        /// <param name="assetBundle"></param>
        /// <param name="callback"></param>
        private static void _LoadAssetFromAssetBundle(string assetName, AssetBundle assetBundle, Action<UnityEngine.Object> callback)
        {
            // With no callback nothing is loaded and the outer bundle is left loaded.
            if (callback == null)
            {
                return; // 无回调函数，加载还有什么意义？:(
            }

            // 加载解密文件内容到内存
            TextAsset textAsset = assetBundle.LoadAsset<TextAsset>(assetName);
            // The outer bundle is expected to hold a TextAsset named after the asset. Its bytes go
            // through CryptographyUtility.DecryptDES and are loaded below as a second AssetBundle.
            // LoadAsset returns null when no such TextAsset exists, and reading bytes then throws.
            byte[] bytes = CryptographyUtility.DecryptDES(textAsset.bytes);
            Resources.UnloadAsset(textAsset);
            // Unload(true) also destroys objects loaded from the outer bundle; by this point only
            // the copied bytes are still needed.
            assetBundle.Unload(true);

            // 加载Prefab资源
            AssetBundle tmpAssetBundle = AssetBundle.LoadFromMemory(bytes);
            UnityEngine.Object asset = tmpAssetBundle.LoadAsset(assetName);

            callback(asset);
            // Unload(false) frees the bundle's data but keeps the loaded asset, which the callback
            // may still hold.
            tmpAssetBundle.Unload(false);
        }
        #endregion
    }
}
