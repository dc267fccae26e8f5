/*
 * Panorama entries with image loaders and a link opener, plus the request for them by the token's
 * store_id.
 */
using LitJson;
using System;
using UnityEngine;

namespace com.sytelor
{
    public class CompanyPanoramaItemModel : ItemModel
    {
        public string name;
        public string image_url;
        public string panorama_url;
        public string thumbnail_url;

        /// <summary>
        /// Uses AssetUtility.LoadImage with a final false argument rather than LoadImageImmediate.
        /// The load runs even when callback is null, and only the callback call is guarded.
        /// </summary>
        public void GetThumbnail(Action<Texture2D> callback)
        {
            AssetUtility.LoadImage(AppConfig.CompanyImageDirectory, thumbnail_url, (texture) =>
            {
                if (callback != null)
                {
                    callback(TextureUtility.Setting(texture, false, TextureWrapMode.Clamp));
                }
            }, null, false);
        }

        /// <summary>
        /// Same flow as GetThumbnail, with image_url.
        /// </summary>
        public void GetImage(Action<Texture2D> callback)
        {
            AssetUtility.LoadImage(AppConfig.CompanyImageDirectory, image_url, (texture) =>
            {
                if (callback != null)
                {
                    callback(TextureUtility.Setting(texture, false, TextureWrapMode.Clamp));
                }
            }, null, false);
        }

        /// <summary>
        /// Opens panorama_url through NativeManager. A null or empty url makes this a no-op.
        /// </summary>
        public void OpenURL()
        {
            if (!string.IsNullOrEmpty(panorama_url))
            {
                NativeManager.OpenURL(panorama_url);
            }
        }
    }

    public class CompanyPanoramaRequestModel : RequestModel
    {
        public string store_id;

        public CompanyPanoramaRequestModel(TokenResponseModel token) : base()
        {
            store_id = token.store_id;
        }
    }
}
