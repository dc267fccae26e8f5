/*
 * Company info request carrying only the store_id copied from the token.
 */
using UnityEngine;

namespace com.sytelor
{
    public class CompanyInfoRequestModel : RequestModel
    {
        public string store_id;

        public CompanyInfoRequestModel(TokenResponseModel token) : base()
        {
            store_id = token.store_id;
        }
    }
}
