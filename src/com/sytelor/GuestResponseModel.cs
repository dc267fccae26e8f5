/*
 * Holds guests parsed by JsonToObject, which replaces list with LitJson's mapping of a JSON array
 * of guest objects.
 */
using LitJson;
using System.Collections.Generic;

namespace com.sytelor
{
    public class GuestResponseModel : ResponseModel
    {
        public List<GuestItemModel> list;

        public void JsonToObject(string jsonText)
        {
            list = JsonMapper.ToObject<List<GuestItemModel>>(jsonText);
        }
    }

}
