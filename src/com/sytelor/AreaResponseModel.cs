/*
 * Holds areas parsed by JsonToObject, which replaces list with LitJson's mapping of a JSON array
 * of area objects.
 */
using LitJson;
using System.Collections.Generic;

namespace com.sytelor
{
    public class AreaResponseModel : ResponseModel
    {
        public List<AreaItemModel> list;

        public void JsonToObject(string jsonText)
        {
            list = JsonMapper.ToObject<List<AreaItemModel>>(jsonText);
        }
    }
}
