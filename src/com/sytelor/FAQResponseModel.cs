/*
 * Holds FAQ entries parsed by JsonToObject, which replaces list with LitJson's mapping of a JSON
 * array.
 */
using LitJson;
using System.Collections.Generic;

namespace com.sytelor
{
    public class FAQResponseModel : ResponseModel
    {
        public List<FAQItemModel> list;

        public void JsonToObject(string jsonText)
        {
            list = JsonMapper.ToObject<List<FAQItemModel>>(jsonText);
        }
    }
}
