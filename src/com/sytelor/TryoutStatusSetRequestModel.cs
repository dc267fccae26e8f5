/*
 * Sends a new status for one trial record under the caller's access token; the response clears the
 * inherited isWriteToCache flag.
 */
namespace com.sytelor
{
    /// <summary>
    /// 设置试用详情状态 Request 数据模型
    /// </summary>
    public class TryoutStatusSetRequestModel : RequestModel
    {
        public string access_token;
        public string tryout_id;
        /// <summary>
        /// status is sent exactly as given; TryoutItemModel.IsEnabled treats only "1" as enabled.
        /// </summary>
        public string status;

        public TryoutStatusSetRequestModel(TokenResponseModel token, string tryoutId, string status)
        {
            access_token = token.access_token;
            tryout_id = tryoutId;
            this.status = status;
        }
    }

    /// <summary>
    /// 设置试用详情状态 Response 数据模型
    /// </summary>
    public class TryoutStatusSetResponseModel : ResponseModel
    {
        public TryoutItemModel tryoutItem;

        public TryoutStatusSetResponseModel()
        {
            isWriteToCache = false;
        }
    }
}
