/*
 * Company info reply with text fields and three image loaders that share one pattern. Each loader
 * starts a load from AppConfig.CompanyImageDirectory with its own field as the file name, then
 * passes the texture through TextureUtility.Setting with Clamp.
 */
using System;
using UnityEngine;

namespace com.sytelor
{
    public class CompanyInfoResponseModel : ResponseModel
    {
        public string intro;
        public string image_url;
        public string logo;
        public string mobile;
        public string address;
        public string qrcode_title;
        public string qrcode_image_url;

        public void GetImage(Action<Texture2D> callback)
        {
            // Unlike the item models' loaders, this starts the load even when callback is null.
            // The null check sits inside the completion lambda, so Setting is skipped and the
            // result goes unused.
            AssetUtility.LoadImageImmediate(AppConfig.CompanyImageDirectory, image_url, (texture) =>
            {
                if (callback != null)
                {
                    callback(TextureUtility.Setting(texture, false, TextureWrapMode.Clamp));
                }
            }, null);
        }

        public void GetLogo(Action<Texture2D> callback)
        {
            // Same flow as GetImage, with the logo file name.
            AssetUtility.LoadImageImmediate(AppConfig.CompanyImageDirectory, logo, (texture) =>
            {
                if (callback != null)
                {
                    callback(TextureUtility.Setting(texture, false, TextureWrapMode.Clamp));
                }
            }, null);
        }

        public void GetQRCode(Action<Texture2D> callback)
        {
            // Same flow as GetImage, with qrcode_image_url.
            AssetUtility.LoadImageImmediate(AppConfig.CompanyImageDirectory, qrcode_image_url, (texture) =>
            {
                if (callback != null)
                {
                    callback(TextureUtility.Setting(texture, false, TextureWrapMode.Clamp));
                }
            }, null);
        }
    }
}
