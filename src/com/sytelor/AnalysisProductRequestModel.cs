/*
 * Analytics request naming one product: store_id, user_type and user_id are copied from the token,
 * and product_id comes from the caller unchanged.
 */
namespace com.sytelor
{
    public class AnalysisProductRequestModel : RequestModel
    {
        public string store_id;
        public string user_type;
        public string user_id;
        public string product_id;
        public AnalysisProductRequestModel(TokenResponseModel token, string productID) : base()
        {
            store_id = token.store_id;
            user_type = token.user_type;
            user_id = token.user_id;
            product_id = productID;
        }
    }
}
