/*
 * Holds the smart-home category list, which JsonToObject rebuilds from a JSON array of
 * SmartHomeCategoryItemModel entries on every call.
 */
using System.Collections.Generic;
using LitJson;

namespace com.sytelor
{
    /// <summary>
    /// 智能家居分类列表 Response 数据模型
    /// </summary>
    public class SmartHomeCategoryResponseModel : ResponseModel
    {
        public List<SmartHomeCategoryItemModel> list;

        public SmartHomeCategoryResponseModel()
        {
        }

        public void JsonToObject(string jsonText)
        {
            list = JsonMapper.ToObject<List<SmartHomeCategoryItemModel>>(jsonText);
        }
    }
}
