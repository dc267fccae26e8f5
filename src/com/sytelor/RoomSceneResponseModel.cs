/*
 * Holds the panorama page list; JsonToObject builds it from a JSON array of RoomSceneDictItemModel
 * entries and replaces any earlier list.
 */
using System.Collections.Generic;
using LitJson;

namespace com.sytelor
{
    /// <summary>
    /// 全景页面列表 Response 数据模型
    /// </summary>
    public class RoomSceneResponseModel : ResponseModel
    {
        public List<RoomSceneDictItemModel> list;

        public RoomSceneResponseModel()
        {
        }

        public void JsonToObject(string jsonText)
        {
            list = JsonMapper.ToObject<List<RoomSceneDictItemModel>>(jsonText);
        }
    }
}
