/*
 * Holds the seam-board category list; JsonToObject builds it from a JSON array, and
 * SeamItemModel.GetCategoryName searches it by id.
 */
using System.Collections.Generic;
using LitJson;

namespace com.sytelor
{
    /// <summary>
    /// 接缝板类型列表 Response 数据模型
    /// </summary>
    public class SeamCategoryResponseModel : ResponseModel
    {
        public List<SeamCategoryItemModel> list;

        public SeamCategoryResponseModel()
        {
        }

        public void JsonToObject(string jsonText)
        {
            list = JsonMapper.ToObject<List<SeamCategoryItemModel>>(jsonText);
        }
    }
}
