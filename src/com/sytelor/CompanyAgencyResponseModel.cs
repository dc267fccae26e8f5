/*
 * Holds area groups parsed by JsonToObject, which replaces list with LitJson's mapping of a JSON
 * array of group objects.
 */
using LitJson;
using System.Collections.Generic;

namespace com.sytelor
{
    public class CompanyAgencyResponseModel : ResponseModel
    {
        public List<CompanyAgencyDictItemModel> list;

        public void JsonToObject(string jsonText)
        {
            list = JsonMapper.ToObject<List<CompanyAgencyDictItemModel>>(jsonText);
        }
    }
}
