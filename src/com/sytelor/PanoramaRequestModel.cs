/*
 * Request for the current user's panoramas, carrying the user and store ids copied from a token.
 */
namespace com.sytelor
{
    /// <summary>
    /// 我的VR全景请求数据模型
    /// </summary>
    public class PanoramaRequestModel : RequestModel
    {
        /// <summary>
        /// [必填]用户ID
        /// </summary>
        public string user_id;

        /// <summary>
        /// [必填]终端标识
        /// </summary>
        public string store_id;

        public PanoramaRequestModel(TokenResponseModel token)
        {
            // Only user_id and store_id are copied, and token is dereferenced, so it must not be
            // null.
            user_id = token.user_id;
            store_id = token.store_id;
        }
    }
}
