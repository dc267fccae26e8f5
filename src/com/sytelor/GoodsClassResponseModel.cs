/*
 * Parses a JSON array of goods categories into list using LitJson.
 */
using LitJson;
using System.Collections.Generic;

namespace com.sytelor
{
    /// <summary>
    /// 产品分类返回数据模型
    /// </summary>
    public class GoodsClassResponseModel : ResponseModel
    {
        public List<GoodsClassItemModel> list;

        public GoodsClassResponseModel() { }

        public void JsonToObject(string jsonText)
        {
            // Each call replaces list rather than appending to it.
            list = JsonMapper.ToObject<List<GoodsClassItemModel>>(jsonText);
        }
    }
}
