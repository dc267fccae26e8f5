/*
 * Sends request models to the server and turns the replies into typed response models. Send posts
 * the request as UTF-8 JSON from a coroutine and judges success by three tests: valid JSON, an
 * absent or zero errcode, and a parsed model. It hands the (success, model) pair to the callback,
 * then writes successful replies to the ServerDataDirectory file named after the response type,
 * the same file ModelInfo reads back. Network failures and error codes also drive popups, logout,
 * and the AppConfig sync state. ClientInfo is a lazily loaded, file-backed store of scene records
 * kept in ClientDataDirectory.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using LitJson;
using UnityEngine;

namespace com.sytelor
{
    /// <summary>
    /// 项目数据模型
    /// </summary>
    [Serializable]
    public class ItemModel
    {

    }

    /// <summary>
    /// 请求数据模型
    /// </summary>
    public class RequestModel
    {
        /// <summary>
        /// Offline, the failure is reported synchronously, before any popup work. Online, the
        /// result arrives later from a coroutine.
        /// </summary>
        public void Send<T, R>(string url, T requestModel, Action<KeyValuePair<bool, R>> callback)
            where T : RequestModel
            where R : ResponseModel, new()
        {
            if (NetworkUtility.HasNetworkConnection)
            {
                CoroutineManager.Excute(_Request(url, requestModel, callback));
            }
            else
            {
                if (callback != null)
                {
                    callback(new KeyValuePair<bool, R>(false, new R()));
                }

                Debug.LogWarning(@"Request Fail: " + typeof(T).Name);
                // Closes whatever popup is open, such as a loading indicator, before the network
                // toast is shown.
                PopupsManager.Close();
                PopupsManager.ShowToastShortTime("联网失败，请检查网络连接是否正常！");
                return;
            }

        }

        /// <summary>
        /// 请求
        /// </summary>
        /// <param name="url">请求网址</param>
        /// <param name="requestModel">请求模型</param>
        /// <param name="callback">回调</param>
        private IEnumerator _Request<T, R>(string url, T requestModel, Action<KeyValuePair<bool, R>> callback)
            where T : RequestModel
            where R : ResponseModel, new()
        {
            if (string.IsNullOrEmpty(url))
            {
                Debug.LogError("请求地址不存在，请先提供访问地址再尝试！");
                if (callback != null)
                    callback(new KeyValuePair<bool, R>(false, new R()));
                yield break;
            }

            // The whole request object, including public fields declared in subclasses, is
            // serialized by LitJson and sent as the POST body.
            string json = JsonMapper.ToJson(requestModel);
            byte[] postData = Encoding.UTF8.GetBytes(json);
            // WWW given post data makes a POST request; the yield waits until it finishes.
            using (WWW www = new WWW(url, postData))
            {
                yield return www;

                if (string.IsNullOrEmpty(www.error))
                {
                    string response = www.text;

                    R responseModel = new R();

                    // A response type may supply its own JsonToObject(string) that fills the
                    // instance; otherwise LitJson maps the text directly. Text that cannot be
                    // mapped, or maps to nothing, is an error and hands on an empty model.
                    MethodInfo method = typeof(R).GetMethod("JsonToObject");

                    try
                    {
                        if (method != null)
                            method.Invoke(responseModel, new object[] { response });
                        else
                            responseModel = JsonMapper.ToObject<R>(response);
                    }
                    catch
                    {
                        // Any exception during parsing, including one thrown from a JsonToObject
                        // method, leaves the model null.
                        responseModel = null;
                    }

                    //判断是否有报错
                    bool isNothingError = !_IsExitError(response, typeof(R)) && responseModel != null;
                    // Callers never receive a null model: a failed parse becomes a new R with Key
                    // false.
                    if (responseModel == null)
                        responseModel = new R();
                    // The callback runs before the cache write. Changes a callback makes to
                    // responseModel before returning, such as ModelInfo's sorting, are therefore
                    // in the written file.
                    if (callback != null)
                        callback(new KeyValuePair<bool, R>(isNothingError, responseModel));

                    //缓存
                    if (isNothingError && responseModel.isWriteToCache)
                    {
                        // Response types can opt out of this write through isWriteToCache.
                        FileUtility.SaveObjectToJsonFile(AppConfig.ServerDataDirectory + typeof(R).Name + ".json", responseModel);
                    }
                }
                else
                {
                    Debug.LogWarning(url + "【数据获取失败，请重试!】--- " + typeof(R).Name + " --- Error: " + www.error);
                    // While syncing, the sync is ended and its finish callback fired before the
                    // alert. Otherwise only a failed endpoint-list request shows an alert; other
                    // failures are only logged.
                    if (AppConfig.IsSyncing)
                    {
                        if (AppConfig.OnSyncFinished != null)
                            AppConfig.OnSyncFinished();

                        PopupsManager.ShowAlert("同步失败", "请检查网络连接是否正常再重试！", "知道了");
                        AppConfig.IsSyncing = false;
                    }
                    else if (typeof(R).Name == typeof(InterfacesResponseModel).Name)
                    {
                        PopupsManager.ShowAlert("数据获取失败", "请检查网络连接是否正常再重试！", "知道了");
                    }

                    // The failure pair still reaches the callback after the popups.
                    if (callback != null)
                        callback(new KeyValuePair<bool, R>(false, new R()));
                }
            }
        }

        /// <summary>
        /// 判断请求是否存在错误
        /// </summary>
        /// <param name="json">返回Json</param>
        /// <param name="response">响应类型</param>
        /// <returns></returns>
        private bool _IsExitError(string json, Type response)
        {
            //判断Json 是否有效
            try
            {
                // Parses into generic JSON data only to test validity; the result is discarded.
                JsonMapper.ToObject(json);
            }
            catch
            {
                Debug.LogError(string.Format("##{0}## 无效的Json数据：{1} ", response.Name, json));

                return true;
            }

            //判断Json 是否有错
            if (json.Contains("errcode"))
            {
                // Triggered by the substring "errcode" anywhere in the text, even inside a value.
                // Only the base ResponseModel fields are read.
                var responseObj = JsonMapper.ToObject<ResponseModel>(json);
                if (responseObj.errcode != 0)
                {
                    Debug.LogError(string.Format("##{0}## {1}:{2}", response.Name, responseObj.errcode, responseObj.errmsg));

                    // These three codes also stop any running sync and ask the user to log in
                    // again, logging out when confirmed.
                    if (responseObj.errcode == 40303 || responseObj.errcode == 40304 || responseObj.errcode == 40306)
                    {
                        if (AppConfig.IsSyncing)
                        {
                            if (AppConfig.OnSyncFinished != null)
                                AppConfig.OnSyncFinished();
                            AppConfig.IsSyncing = false;
                        }

                        PopupsManager.ShowAlert("您的登录信息已失效，请重新登录！", "确定", () =>
                        {
                            ModelManager.OnLogout(true);
                        });
                    }
                    // Any non-zero errcode counts as an error, so the callback gets Key false.
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// 响应数据模型
    /// </summary>
    [Serializable]
    public class ResponseModel
    {
        //错误码
        public int errcode;

        //错误信息
        public string errmsg;

        //是否写入缓存
        public bool isWriteToCache = true;
    }

    /// <summary>
    /// 客户端信息实体
    /// </summary>
    public class ClientInfo
    {
        #region Static Member Properties

        /// <summary>
        /// The single instance shared by all static members; null until Read first runs.
        /// </summary>
        private static ClientInfo _instance;

        #endregion

        #region Member Properties

        /// <summary>
        /// 场景列表
        /// </summary>
        public List<SceneModel> SceneList { get; private set; }
        #endregion

        #region Static Member Methods

        /// <summary>
        /// 查找指定的场景模型
        /// </summary>
        /// <param name="type">场景类型</param>
        /// <param name="id">场景ID</param>
        /// <returns></returns>
        public static SceneModel FindScene(SceneType type, string id)
        {
            // Matches on both ID and Type, where Type must equal the enum member's name as text.
            List<SceneModel> sceneList = Read().SceneList;
            if (sceneList == null)
                return default(SceneModel);
            return sceneList.Find(
                item =>
                {
                    if (item.ID == id && item.Type == type.ToString())
                    {
                        return true;
                    }
                    return false;
                });
        }

        /// <summary>
        /// 添加一个SceneModel
        /// </summary>
        public static void AddScene(SceneModel model)
        {
            if (Read().SceneList == null)
                Read().SceneList = new List<SceneModel>();
            // Keeps one record per ID and Type pair: an existing record is removed and the new
            // model appended at the end. Changes stay in memory until Save.
            SceneModel tempModel = Read().SceneList.Find(i => i.ID == model.ID && i.Type == model.Type);//查找记录是否存在
            if (!string.IsNullOrEmpty(tempModel.ID) && tempModel.ID != "0")
            {
                bool result = Read().SceneList.Remove(tempModel);//如果存在先删除之前记录，如果不存在记录为第0个，异常
                if (!result)
                {
                    // If the removal fails, the new model is not added.
                    return;
                }
            }
            Read().SceneList.Add(model);
        }

        /// <summary>
        /// 清空场景
        /// (用于写新团队或者方案解决无法保存问题)
        /// </summary>
        public static void Clean()
        {
            // Drops the in-memory instance only. The file stays, so the next Read reloads it.
            if (_instance != null)
            {
                if (_instance.SceneList != null)
                    _instance.SceneList.Clear();
                _instance.SceneList = null;
                _instance = null;
            }
        }

        /// <summary>
        /// 读取ClientInfo数据
        /// </summary>
        /// <returns></returns>
        public static ClientInfo Read()
        {
            // Loaded once per session. A missing file gives a fresh instance whose SceneList stays
            // null until AddScene creates it.
            if (_instance != null)
                return _instance;
            string path = AppConfig.ClientDataDirectory + typeof(ClientInfo).Name + ".json";
            if (File.Exists(path))
            {
                _instance = FileUtility.LoadObjectFromJsonFile<ClientInfo>(path);
                return _instance;
            }
            _instance = new ClientInfo();
            return _instance;
        }

        /// <summary>
        /// 保存到本地
        /// </summary>
        public static void Save()
        {
            // Writes the current instance, loading it first if nothing has been read yet.
            string filename = AppConfig.ClientDataDirectory + typeof(ClientInfo).Name + ".json";
            //保存沙盒最近的数据
            FileUtility.SaveObjectToJsonFile(filename, Read());
        }
        #endregion
    }
}
