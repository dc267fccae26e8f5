using LitJson;
using System.Collections.Generic;

namespace com.sytelor
{
    /// <summary>
    /// 铺装类型返回数据模型
    /// </summary>
    public class PavingTypeResponseModel : ResponseModel
    {
        /// <summary>
        /// 铺装类型列表
        /// </summary>
        public List<PavingTypeDictItemModel> list;

        public PavingTypeResponseModel() { }

        public void JsonToObject(string jsonText)
        {
            // The text must be a top-level array of groups, one per category_id, and each call
            // replaces list.
            list = JsonMapper.ToObject<List<PavingTypeDictItemModel>>(jsonText);
        }
    }
}
