/*
 * Holds cities parsed by JsonToObject, which replaces list with LitJson's mapping of a JSON array
 * of city objects.
 */
using LitJson;
using System.Collections.Generic;

namespace com.sytelor
{
    public class CityResponseModel : ResponseModel
    {
        public List<CityItemModel> list;

        public void JsonToObject(string jsonText)
        {
            list = JsonMapper.ToObject<List<CityItemModel>>(jsonText);
        }
    }
}
