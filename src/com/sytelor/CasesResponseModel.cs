/*
 * Holds cases parsed by JsonToObject, which replaces list with LitJson's mapping of a JSON array
 * of case objects.
 */
using LitJson;
using System.Collections.Generic;

namespace com.sytelor
{
    public class CasesResponseModel : ResponseModel
    {
        public List<CasesItemModel> list;

        public void JsonToObject(string jsonText)
        {
            list = JsonMapper.ToObject<List<CasesItemModel>>(jsonText);
        }
    }
}
