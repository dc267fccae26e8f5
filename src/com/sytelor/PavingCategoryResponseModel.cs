/*
 * Parses a JSON array of category groups into list, each group keyed by product_type_id with its
 * category_list.
 */
using LitJson;
using System.Collections.Generic;

namespace com.sytelor
{
    /// <summary>
    /// 铺装风格分类返回数据模型
    /// </summary>
    public class PavingCategoryResponseModel : ResponseModel
    {
        /// <summary>
        /// 铺装风格列表
        /// </summary>
        public List<PavingCategoryDictItemModel> list;

        public PavingCategoryResponseModel() { }

        public void JsonToObject(string jsonText)
        {
            // The text must be a top-level array, and each call replaces list.
            list = JsonMapper.ToObject<List<PavingCategoryDictItemModel>>(jsonText);
        }
    }
}
