/*
 * Handles the smart-home product list: a store-scoped request and a response that groups products
 * by category. Each product loads its thumbnail or full image from
 * AppConfig.SmartHomeImageDirectory through AssetUtility.LoadImage, and the result passes through
 * TextureUtility.Setting before the callback sees it.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace com.sytelor
{
    /// <summary>
    /// 智能家居产品列表 Request 数据模型
    /// </summary>
    public class SmartHomeProductRequestModel : RequestModel
    {
        public string store_id;

        public SmartHomeProductRequestModel(TokenResponseModel token)
        {
            store_id = token.store_id;
        }
    }

    public class SmartHomeProductResponseModel : ResponseModel
    {
        public List<SmartHomeProductDictItemModel> list;

        public SmartHomeProductResponseModel()
        {
        }

        public void JsonToObject(string jsonText)
        {
            // Each entry in the JSON array must carry category_id and product_list, the field
            // names LitJson matches.
            list = JsonMapper.ToObject<List<SmartHomeProductDictItemModel>>(jsonText);
        }
    }

    public class SmartHomeProductDictItemModel : ItemModel
    {
        public string category_id;
        /// <summary>
        /// This is named product_list, not list as in the seam groups, so the JSON key differs
        /// between the two responses.
        /// </summary>
        public List<SmartHomeProductItemModel> product_list;

        public SmartHomeProductDictItemModel()
        {
        }
    }

    public class SmartHomeProductItemModel : ItemModel
    {
        public string name;
        public string image_url;
        public string thumbnail_url;

        public SmartHomeProductItemModel() { }

        /// <summary>
        /// 获取产品缩略图
        /// </summary>
        /// <param name="callback"></param>
        public void GetThumbnail(Action<Texture2D> callback)
        {
            // A null callback doesn't stop the download; it only skips the call when the result
            // comes back.
            AssetUtility.LoadImage(AppConfig.SmartHomeImageDirectory, thumbnail_url, (Texture2D tex2D) =>
            {
                if (callback != null)
                {
                    callback(TextureUtility.Setting(tex2D));
                }
            });
        }

        /// <summary>
        /// 获取产品图片
        /// </summary>
        /// <param name="callback"></param>
        public void GetImage(Action<Texture2D> callback)
        {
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
