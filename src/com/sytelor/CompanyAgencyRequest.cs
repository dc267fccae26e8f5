/*
 * Agency entries grouped by area, each with image loaders, plus the request that asks for them by
 * the token's store_id. CompanyAgencyDictItemModel is the group: one area string and its agency
 * list.
 */
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.sytelor
{
    public class CompanyAgencyDictItemModel : ItemModel
    {
        public string area;
        public List<CompanyAgencyItemModel> area_list;   
    }

    public class CompanyAgencyItemModel : ItemModel
    {
        public string name;
        public string mobile;
        public string address;
        public string image;
        public string thumbnail;

        /// <summary>
        /// Returns at once when callback is null, so no load starts. Otherwise it loads image from
        /// AppConfig.CompanyImageDirectory and passes the texture through TextureUtility.Setting
        /// with Clamp before the callback.
        /// </summary>
        public void GetImage(Action<Texture2D> callback)
        {
            if (callback == null) return;

            AssetUtility.LoadImageImmediate(AppConfig.CompanyImageDirectory, image, (tex2D) =>
            {
                callback(TextureUtility.Setting(tex2D, false, TextureWrapMode.Clamp));
            }, null);
        }

        /// <summary>
        /// Same flow as GetImage, using the thumbnail file name.
        /// </summary>
        public void GetThumbnail(Action<Texture2D> callback)
        {
            if (callback == null) return;

            AssetUtility.LoadImageImmediate(AppConfig.CompanyImageDirectory, thumbnail, (tex2D) =>
            {
                callback(TextureUtility.Setting(tex2D, false, TextureWrapMode.Clamp));
            }, null);
        }
    }

    public class CompanyAgencyRequestModel : RequestModel
    {
        public string store_id;

        public CompanyAgencyRequestModel(TokenResponseModel token) : base()
        {
            store_id = token.store_id;
        }
    }
}
