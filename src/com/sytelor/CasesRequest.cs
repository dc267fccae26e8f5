/*
 * Case entries with image loaders, plus the request that asks for a store's cases by the store_id
 * taken from the token.
 */
using LitJson;
using System;
using UnityEngine;

namespace com.sytelor
{
    public class CasesItemModel : ItemModel
    {
        public string id;
        public string name;
        public string image;
        public string thumbnail;
        public string keyword;
        public string room_type_id;
        public string style_type_id;

        /// <summary>
        /// Does nothing when callback is null, so no load starts. Otherwise it loads the image file
        /// from AppConfig.CasesImageDirectory and passes the texture through TextureUtility.Setting
        /// with TextureWrapMode.Clamp before the callback.
        /// </summary>
        public void GetCasesImage(Action<Texture2D> callback)
        {
            if (callback == null) return;

            AssetUtility.LoadImageImmediate(AppConfig.CasesImageDirectory, image, (tex2D) =>
            {
                callback(TextureUtility.Setting(tex2D, false, TextureWrapMode.Clamp));
            }, null);
        }

        /// <summary>
        /// Same flow as GetCasesImage, but it loads the thumbnail file name from the same
        /// directory.
        /// </summary>
        public void GetCasesThumbnail(Action<Texture2D> callback)
        {
            if (callback == null) return;

            AssetUtility.LoadImageImmediate(AppConfig.CasesImageDirectory, thumbnail, (tex2D) =>
            {
                callback(TextureUtility.Setting(tex2D, false, TextureWrapMode.Clamp));
            }, null);
        }
    }

    public class CasesRequestModel : RequestModel
    {
        public string store_id;

        public CasesRequestModel(TokenResponseModel token) : base()
        {
            store_id = token.store_id;
        }
    }
}
