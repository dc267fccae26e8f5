/*
 * Models the style-type list: a language-tagged request, a response mapping a JSON array onto
 * StyleTypeItemModel entries, and per-style background music loaded from AppConfig.AudioDirectory
 * as a Unity AudioClip.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace com.sytelor
{
    /// <summary>
    /// 风格类型列表
    /// </summary>
    public class StyleTypeItemModel : ItemModel
    {
        public string id;
        /// <summary>
        /// 风格类型名称
        /// </summary>
        public string name;
        public string order;
        public string visible;
        /// <summary>
        /// 背景音乐
        /// </summary>
        public string background_music;

        public StyleTypeItemModel()
        {
        }

        /// <summary>
        /// 取背景音乐
        /// </summary>
        /// <param name="callback"></param>
        public void GetMusic(System.Action<AudioClip> callback)
        {
            // With no callback the method returns before any download starts.
            if (callback == null)
            {
                return;
            }

            AssetUtility.LoadImmediate(AppConfig.AudioDirectory, background_music, (WWW www) =>
            {
                callback(www.GetAudioClip(false));
            });
        }
    }

    /// <summary>
    /// 风格类型列表 Request 数据模型
    /// </summary>
    public class StyleTypeRequestModel : RequestModel
    {
        /// <summary>
        /// 语言简称:cn-中文,en-英语
        /// </summary>
        public string lang;

        public StyleTypeRequestModel()
        {
            // Captured at construction, so a later language change doesn't alter this request.
            lang = Singleton<LanguageManager>.Instance.CurrentLanguageAbbr;
        }
    }

    /// <summary>
    /// 风格类型列表 Response 数据模型
    /// </summary>
    public class StyleTypeResponseModel : ResponseModel
    {
        public List<StyleTypeItemModel> list;

        public StyleTypeResponseModel()
        {
        }

        public void JsonToObject(string jsonText)
        {
            // Replaces list on each call; the text must be a JSON array.
            list = JsonMapper.ToObject<List<StyleTypeItemModel>>(jsonText);
        }
    }
}
