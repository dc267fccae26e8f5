/*
 * Handles the smart-home video list: a store-scoped request, a response built from a JSON array,
 * and video items. Each item loads its thumbnail and still image from
 * AppConfig.SmartHomeImageDirectory and hands video_url to NativeManager.OpenURL.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace com.sytelor
{
    /// <summary>
    /// 智能家居视频列表 Request 数据模型
    /// </summary>
    public class SmartHomeVideoRequestModel : RequestModel
    {
        public string store_id;
       
        public SmartHomeVideoRequestModel(TokenResponseModel token)
        {
            store_id = token.store_id;
        }
    }

    public class SmartHomeVideoResponseModel : ResponseModel
    {
        public List<SmartHomeVideoItemModel> list;

        public SmartHomeVideoResponseModel()
        {
        }

        public void JsonToObject(string jsonText)
        {
            // Rebuilds list from scratch on each call; the text must be a JSON array of video
            // objects.
            list = JsonMapper.ToObject<List<SmartHomeVideoItemModel>>(jsonText);
        }
    }

    public class SmartHomeVideoItemModel : ItemModel
    {
        public string name;
        public string thumbnail_url;
        public string image_url;
        public string video_url;

        public SmartHomeVideoItemModel()
        {
        }

        /// <summary>
        /// 获取缩略图
        /// </summary>
        /// <param name="callback"></param>
        public void GetThumbnail(Action<Texture2D> callback)
        {
            // The load runs even for a null callback, because the null check sits inside the
            // completion handler.
            AssetUtility.LoadImage(AppConfig.SmartHomeImageDirectory, thumbnail_url, (Texture2D tex2D) =>
            {
                if (callback != null)
                {
                    callback(TextureUtility.Setting(tex2D));
                }
            });
        }

        /// <summary>
        /// 获取图片
        /// </summary>
        /// <param name="callback"></param>
        public void GetImage(Action<Texture2D> callback)
        {
            // Follows the same flow as GetThumbnail, with image_url as the source, so the null
            // check here also happens only after loading.
            AssetUtility.LoadImage(AppConfig.SmartHomeImageDirectory, image_url, (Texture2D tex2D) =>
            {
                if (callback != null)
                {
                    callback(TextureUtility.Setting(tex2D));
                }
            });
        }

        /// <summary>
        /// 跳转视频链接
        /// </summary>
        public void OpenURL()
        {
            // A null or empty video_url makes this a no-op rather than passing an empty link to
            // NativeManager.OpenURL.
            if (!string.IsNullOrEmpty(video_url))
            {
                NativeManager.OpenURL(video_url);
            }
        }
    }
}
