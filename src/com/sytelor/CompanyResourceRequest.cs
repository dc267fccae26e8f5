/*
 * Company resources grouped by category_id, with image loaders and a video opener, plus the
 * request for them by the token's store_id. The JSON maps into CompanyResourceDictItemModel groups
 * whose resource_list holds the items.
 */
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.sytelor
{
    public class CompanyResourceDictItemModel : ItemModel
    {
        public string category_id;
        public List<CompanyResourceItemModel> resource_list;
    }

    public class CompanyResourceItemModel : ItemModel
    {
        public string name;
        public string image_url;
        public string thumbnail_url;
        public string video_url;

        /// <summary>
        /// Starts AssetUtility.LoadImage from AppConfig.CompanyImageDirectory even when callback is
        /// null, because only the callback is guarded. The texture passes through
        /// TextureUtility.Setting with Clamp first.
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
        /// Hands video_url to NativeManager.OpenURL. A null or empty url does nothing.
        /// </summary>
        public void PlayVideo()
        {
            if (!string.IsNullOrEmpty(video_url))
            {
                NativeManager.OpenURL(video_url);
            }
        }
    }

    public class CompanyResourceRequestModel : RequestModel
    {
        public string store_id;
        public CompanyResourceRequestModel(TokenResponseModel token) : base()
        {
            store_id = token.store_id;
        }
    }
}
