/*
 * Models the room-type list call: a language-tagged request, and a response whose JsonToObject
 * maps a JSON array onto RoomTypeItemModel entries carrying id, name, code, order and visibility
 * as strings.
 */
using System.Collections.Generic;
using LitJson;

namespace com.sytelor
{
    /// <summary>
    /// 房间类型列表
    /// </summary>
    public class RoomTypeItemModel : ItemModel
    {
        public string id;
        /// <summary>
        /// 房间类型名称
        /// </summary>
        public string name;
        /// <summary>
        /// 房间类型code
        /// </summary>
        public string code;
        public string order;
        public string visible;

        public RoomTypeItemModel()
        {
        }
    }

    /// <summary>
    /// 房间类型列表 Request 数据模型
    /// </summary>
    public class RoomTypeRequestModel : RequestModel
    {
        /// <summary>
        /// 语言简称:cn-中文,en-英语
        /// </summary>
        public string lang;

        public RoomTypeRequestModel()
        {
            // Read once here, so the request reflects the language that was active when it was
            // created.
            lang = Singleton<LanguageManager>.Instance.CurrentLanguageAbbr;
        }
    }

    /// <summary>
    /// 房间类型列表 Response 数据模型
    /// </summary>
    public class RoomTypeResponseModel : ResponseModel
    {
        public List<RoomTypeItemModel> list;

        public RoomTypeResponseModel()
        {
        }

        public void JsonToObject(string jsonText)
        {
            // Overwrites list on each call rather than appending to it.
            list = JsonMapper.ToObject<List<RoomTypeItemModel>>(jsonText);
        }
    }
}
