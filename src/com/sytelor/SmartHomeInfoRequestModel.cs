/*
 * Requests the store's smart-home introduction, which returns its text plus one image. GetImage
 * loads that image from AppConfig.SmartHomeImageDirectory.
 */
using System;
using UnityEngine;

namespace com.sytelor
{
    /// <summary>
    /// 智能家居信息 Request 数据模型
    /// </summary>
    public class SmartHomeInfoRequestModel : RequestModel
    {
        public string store_id;

        public SmartHomeInfoRequestModel(TokenResponseModel token)
        {
            store_id = token.store_id;
        }
    }

    public class SmartHomeInfoResponseModel : ResponseModel
    {
        public string intro;
        public string image_url;

        public SmartHomeInfoResponseModel()
        {
        }

        /// <summary>
        /// 获取智能家居图片
        /// </summary>
        /// <param name="callback"></param>
        public void GetImage(Action<Texture2D> callback)
        {
            // The load starts even when callback is null, because the check runs only after the
            // texture arrives, unlike the seam and store loaders, which return first.
            AssetUtility.LoadImage(AppConfig.SmartHomeImageDirectory, image_url, (Texture2D tex2D) =>
            {
                if (callback != null)
                {
                    callback(TextureUtility.Setting(tex2D));
                }
            });
        }
    }
}
