/*
 * Fetches store page data. The request combines the token's store and user fields with the
 * device's widescreen flag, and the response carries contact details, poster URLs and how the page
 * title is shown. Every image getter loads from AppConfig.StoreImageDirectory via
 * AssetUtility.LoadImageImmediate, returns a texture passed through TextureUtility.Setting, and
 * starts no load when the callback is null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.sytelor
{
    /// <summary>
    /// 门店信息 Request 数据模型
    /// </summary>
    public class StoreInfoRequestModel : RequestModel
    {
        public string store_id;
        /// <summary>
        /// 是否宽屏设备
        /// </summary>
        public bool is_widescreen;
        /// <summary>
        /// 用户的 user_id
        /// </summary>
        public string user_id;
        /// <summary>
        /// 用户类型 user_type
        /// </summary>
        public string user_type;

        public StoreInfoRequestModel(TokenResponseModel token)
        {
            store_id = token.store_id;
            // Sampled at construction, so a request built before the screen changes keeps the old
            // value.
            is_widescreen = ResolutionUtility.IsWideScreen;
            user_id = token.user_id;
            user_type = token.user_type;
        }
    }

    public class StoreInfoResponseModel : ResponseModel
    {
        public string name;
        public string logo_url;
        public string contact;
        public string description;
        public string qrcode_image;
        public string website_url;
        public string address;
        /// <summary>
        /// Each entry is passed as url to GetPosters; null and an empty list both mean no posters.
        /// </summary>
        public List<string> posters;
        /// <summary>
        /// Read by GetTitleType, which expects "1", "2" or "3".
        /// </summary>
        public string title_type;
        public string title_text;
        public string title_image;

        public StoreInfoResponseModel()
        {
        }

        /// <summary>
        /// 取门店页面标题方式
        /// </summary>
        /// <returns></returns>
        public TitleType GetTitleType()
        {
            // Maps the string code: "1" gives Text, "2" Image and "3" ImageText, while null, empty
            // or any other value such as "4" falls back to Text.
            switch (title_type)
            {
                case "1":
                    return TitleType.Text;
                case "2":
                    return TitleType.Image;
                case "3":
                    return TitleType.ImageText;
                default:
                    return TitleType.Text;
            }
        }

        /// <summary>
        /// 获取门店页面标题图片
        /// </summary>
        /// <param name="callback"></param>
        public void GetTitleImage(Action<Texture2D> callback)
        {
            if (callback != null)
            {
                AssetUtility.LoadImageImmediate(AppConfig.StoreImageDirectory, title_image, (Texture2D tex2D) =>
                {
                    callback(TextureUtility.Setting(tex2D));
                });
            }
        }

        /// <summary>
        /// 获取门店logo
        /// </summary>
        /// <param name="callback"></param>
        public void GetLogo(Action<Texture2D> callback)
        {
            if (callback != null)
            {
                AssetUtility.LoadImageImmediate(AppConfig.StoreImageDirectory, logo_url, (Texture2D tex2D) =>
                {
                    callback(TextureUtility.Setting(tex2D));
                });
            }
        }

        /// <summary>
        /// 获取门店二维码
        /// </summary>
        /// <param name="callback"></param>
        public void GetQRCode(Action<Texture2D> callback)
        {
            if (callback != null)
            {
                AssetUtility.LoadImageImmediate(AppConfig.StoreImageDirectory, qrcode_image, (Texture2D tex2D) =>
                {
                    callback(TextureUtility.Setting(tex2D));
                });
            }
        }

        /// <summary>
        /// 拨打门店电话
        /// </summary>
        public void CallPhone()
        {
            // contact is passed to NativeManager.CallPhone as stored, with no emptiness check made
            // here.
            NativeManager.CallPhone(contact);
        }

        /// <summary>
        /// 跳转门店网站
        /// </summary>
        public void OpenWebsite()
        {
            // A null or empty website_url skips the call instead of opening an empty link.
            if (!string.IsNullOrEmpty(website_url))
            {
                NativeManager.OpenURL(website_url);
            }
        }

        /// <summary>
        /// 是否存在海报,至少有1个海报的时候会返回true
        /// </summary>
        /// <returns></returns>
        public bool HasPoster()
        {
            // True only for a non-null list with at least one entry: null gives false, an empty
            // list gives false, and one poster gives true.
            return posters == null || posters.Count < 1 ? false : true;
        }

        /// <summary>
        /// 获取海报
        /// </summary>
        /// <param name="url"></param>
        /// <param name="callback"></param>
        public void GetPosters(string url, Action<Texture2D> callback)
        {
            // url comes from the caller rather than from posters, so each poster is loaded with
            // its own call.
            if (callback != null)
            {
                AssetUtility.LoadImageImmediate(AppConfig.StoreImageDirectory, url, (Texture2D tex2D) =>
                {
                    callback(TextureUtility.Setting(tex2D));
                });
            }
        }
    }
}
