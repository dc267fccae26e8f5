/*
 * Models the product-model list call. The request sends the current language abbreviation, and the
 * response maps a JSON array onto ProductTypeItemModel objects, each keeping its name, code and
 * paving area as strings.
 */
using System.Collections.Generic;
using LitJson;

namespace com.sytelor
{
    /// <summary>
    /// 产品型号列表
    /// </summary>
    public class ProductTypeItemModel : ItemModel
    {
        public string id;
        /// <summary>
        /// 产品名称
        /// </summary>
        public string name;
        /// <summary>
        /// 产品三维码
        /// </summary>
        public string code;
        /// <summary>
        /// 铺面面积
        /// </summary>
        public string paving_area;

        public ProductTypeItemModel()
        {

        }
    }

    /// <summary>
    /// 产品型号列表 Request 数据模型
    /// </summary>
    public class ProductTypeRequestModel : RequestModel
    {
        /// <summary>
        /// 语言简称:cn-中文,en-英语
        /// </summary>
        public string lang;

        public ProductTypeRequestModel()
        {
            // The abbreviation is captured at construction, so changing the language afterwards
            // doesn't update a request that already exists.
            lang = Singleton<LanguageManager>.Instance.CurrentLanguageAbbr;
        }
    }

    /// <summary>
    /// 产品型号列表 Response 数据模型
    /// </summary>
    public class ProductTypeResponseModel : ResponseModel
    {
        public List<ProductTypeItemModel> list;

        public ProductTypeResponseModel()
        {

        }

        public void JsonToObject(string jsonText)
        {
            // Replaces list with a new list; the text must be a JSON array at its top level for
            // this generic list type.
            list = JsonMapper.ToObject<List<ProductTypeItemModel>>(jsonText);
        }
    }
}
