/*
 * Covers the seam-board list: a store-scoped request, a response grouping items per category, and
 * items that resolve their category name through ModelInfo.GetSeamCategory and load images from
 * AppConfig.SeamImageDirectory. Each loader returns at once when given a null callback, so nothing
 * is fetched.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace com.sytelor
{
    /// <summary>
    /// 接缝板列表 Request 数据模型
    /// </summary>
    public class SeamRequestModel : RequestModel
    {
        public string store_id;

        public SeamRequestModel(TokenResponseModel token)
        {
            store_id = token.store_id;
        }
    }

    /// <summary>
    /// 接缝板列表
    /// </summary>
    public class SeamResponseModel : ResponseModel
    {
        public List<SeamDictItemModel> list;

        public SeamResponseModel()
        {
        }

        public void JsonToObject(string jsonText)
        {
            // Expects a JSON array of category groups, each with a category_id and its own nested
            // list of seam items.
            list = JsonMapper.ToObject<List<SeamDictItemModel>>(jsonText);
        }
    }

    /// <summary>
    /// category_id ties this group to a SeamCategoryItemModel.id.
    /// </summary>
    public class SeamDictItemModel : ItemModel
    {
        public string category_id;
        public List<SeamItemModel> list;

        public SeamDictItemModel() { }
    }

    public class SeamItemModel : ItemModel
    {
        public string id;
        public string category_id;
        public string name;
        public string seam_image;
        public string product_thumbnail;
        public string product_image;
        public string order;
        public string description;

        public SeamItemModel()
        {
        }

        /// <summary>
        /// Looks up this item's category_id among the seam categories and passes the matching name
        /// to callback; the answer arrives asynchronously through ModelInfo.GetSeamCategory.
        /// </summary>
        public void GetCategoryName(Action<string> callback)
        {
            if (callback == null)
            {
                return;
            }

            ModelInfo.GetSeamCategory((KeyValuePair<bool, SeamCategoryResponseModel> kvp) =>
            {
                // A false success flag, a null response or a null list all give an empty string,
                // so every branch calls callback exactly once when the lookup returns.
                if (kvp.Key && kvp.Value != null && kvp.Value.list != null)
                {
                    // Ids are compared as strings with ==, so "5" and "05" don't match, and if ids
                    // repeat the first match wins.
                    SeamCategoryItemModel model = kvp.Value.list.Find((SeamCategoryItemModel item) =>
                    {
                        return item.id == this.category_id;
                    });

                    if (model != null)
                    {
                        callback(model.name);
                    }
                    else
                    {
                        callback(string.Empty);
                    }
                }
                else
                {
                    callback(string.Empty);
                }
            });
        }
        
        /// <summary>
        /// 获取接缝板图片
        /// </summary>
        /// <param name="callback"></param>
        public void GetSeamImage(Action<Texture2D> callback)
        {
            if (callback == null)
            {
                return;
            }

            AssetUtility.LoadImageImmediate(AppConfig.SeamImageDirectory, seam_image, (Texture2D tex2D) =>
            {
                // Only the seam image passes true and TextureWrapMode.Repeat to
                // TextureUtility.Setting; the thumbnail and product image use its defaults.
                callback(TextureUtility.Setting(tex2D, true, TextureWrapMode.Repeat));
            });
        }

        /// <summary>
        /// 获取产品缩略图
        /// </summary>
        /// <param name="callback"></param>
        public void GetProductThumbnail(Action<Texture2D> callback)
        {
            if (callback == null)
            {
                return;
            }

            // Product images are read from the seam image directory as well.
            AssetUtility.LoadImageImmediate(AppConfig.SeamImageDirectory, product_thumbnail, (Texture2D tex2D) =>
            {
                callback(TextureUtility.Setting(tex2D));
            }); 
        }

        /// <summary>
        /// 获取产品图片
        /// </summary>
        /// <param name="callback"></param>
        public void GetProductImage(Action<Texture2D> callback)
        {
            if (callback == null)
            {
                return;
            }

            AssetUtility.LoadImageImmediate(AppConfig.SeamImageDirectory, product_image, (Texture2D tex2D) =>
            {
                callback(TextureUtility.Setting(tex2D));
            });
        }
    }
}
