namespace com.sytelor
{
    /// <summary>
    /// VR全景占位请求数据模型
    /// </summary>
    public class PanoramaUnusedRequestModel : RequestModel
    {
        /// <summary>
        /// [必填]用户ID, 用户类型generic时必填
        /// </summary>
        public string user_id;

        /// <summary>
        /// [必填]用户类型, 登陆用户分为seller及staff, 未登录用户可传generic
        /// </summary>
        public string user_type;

        /// <summary>
        /// [必需]终端标识
        /// </summary>
        public string store_id;


        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="token"></param>
        public PanoramaUnusedRequestModel(TokenResponseModel token)
        {
            // All three fields are copied from the token, so the token must not be null.
            user_id = token.user_id;
            // Passing generic as the user type is allowed only when the user is not logged in.
            user_type = token.user_type;
            store_id = token.store_id;
        }
    }
}
