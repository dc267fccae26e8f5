/*
 * Holds categories parsed by JsonToObject, which replaces list with LitJson's mapping of a JSON
 * array of top-level category nodes.
 */
using LitJson;
using System.Collections.Generic;

namespace com.sytelor
{
    public class CompanyResourceCategoryResponseModel : ResponseModel
    {
        public List<CompanyResourceCategoryItemModel> list;

        public void JsonToObject(string jsonText)
        {
            list = JsonMapper.ToObject<List<CompanyResourceCategoryItemModel>>(jsonText);
        }
    }
}
