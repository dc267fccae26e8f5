/*
 * Holds panoramas parsed by JsonToObject, which replaces list with LitJson's mapping of a JSON
 * array of panorama objects.
 */
using LitJson;
using System.Collections.Generic;

namespace com.sytelor
{
    public class CompanyPanoramaResponseModel : ResponseModel
    {
        public List<CompanyPanoramaItemModel> list;

        public void JsonToObject(string jsonText)
        {
            list = JsonMapper.ToObject<List<CompanyPanoramaItemModel>>(jsonText);
        }
    }
}
