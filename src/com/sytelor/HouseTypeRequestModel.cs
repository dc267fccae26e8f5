/*
 * Describes the house-type list call. HouseTypeRequestModel carries the current language
 * abbreviation. HouseTypeResponseModel turns the returned JSON array into HouseTypeItemModel
 * entries, and LitJson fills their public fields by matching JSON key names.
 */
using System.Collections.Generic;
using LitJson;

namespace com.sytelor
{
    /// <summary>
    /// 户型列表
    /// </summary>
    public class HouseTypeItemModel : ItemModel
    {
        public string id;
        public string name;
        public string order;
        public string visible;

        public HouseTypeItemModel()
        {
        }
    }

    /// <summary>
    /// 户型列表 Request 数据模型
    /// </summary>
    public class HouseTypeRequestModel : RequestModel
    {
        /// <summary>
        /// 语言简称:cn-中文,en-英语
        /// </summary>
        public string lang;

        public HouseTypeRequestModel()
        {
            // The language is read once, here in the constructor, so a request built before a
            // language switch still carries the old abbreviation.
            lang = Singleton<LanguageManager>.Instance.CurrentLanguageAbbr;
        }
    }

    /// <summary>
    /// 户型列表 Response 数据模型
    /// </summary>
    public class HouseTypeResponseModel : ResponseModel
    {
        public List<HouseTypeItemModel> list;

        public HouseTypeResponseModel()
        {
        }

        public void JsonToObject(string jsonText)
        {
            list = JsonMapper.ToObject<List<HouseTypeItemModel>>(jsonText);
        }
    }
}
