/*
 * Category tree nodes that nest further nodes in subcategories, plus the request for them by the
 * token's store_id. The fields id, p_id and name map straight from the JSON keys.
 */
using LitJson;
using System.Collections.Generic;

namespace com.sytelor
{
    public class CompanyResourceCategoryItemModel : ItemModel
    {
        public string id;
        public string p_id;
        public string name;
        public List<CompanyResourceCategoryItemModel> subcategories;
    }

    public class CompanyResourceCategoryRequestModel : RequestModel
    {
        public string store_id;

        public CompanyResourceCategoryRequestModel(TokenResponseModel token) : base()
        {
            store_id = token.store_id;
        }
    }
}
