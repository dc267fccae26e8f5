/*
 * Submits a trial application for a guest using the caller's access token. JsonToObject reads the
 * single returned trial record, and TryoutItemModel provides helpers for its status and display
 * name.
 */
namespace com.sytelor
{
    /// <summary>
    /// 试用申请 Request 数据模型
    /// </summary>
    public class TryoutApplyRequestModel : RequestModel
    {
        public string access_token;
        public string guest_id;

        public TryoutApplyRequestModel(TokenResponseModel token, string guestId)
        {
            access_token = token.access_token;
            guest_id = guestId;
        }
    }

    /// <summary>
    /// 试用申请 Response 数据模型
    /// </summary>
    public class TryoutApplyResponseModel : ResponseModel
    {
        public TryoutItemModel item;

        public TryoutApplyResponseModel()
        {
            // Clears the inherited isWriteToCache flag for this response.
            isWriteToCache = false;
        }

        public void JsonToObject(string jsonText)
        {
            // Expects a single JSON object here, not an array as the list responses do.
            item = LitJson.JsonMapper.ToObject<TryoutItemModel>(jsonText);
        }
    }

    public class TryoutItemModel : ItemModel
    {
        public string tryout_id;
        public string seller_id;
        public string guest_id;
        public string tryout_name;
        public string tryout_status;

        public TryoutItemModel()
        {

        }

        /// <summary>
        /// 判断试用是否有效
        /// </summary>
        /// <returns></returns>
        public bool IsEnabled()
        {
            // Only the exact string "1" counts as enabled; null or any other status returns false.
            return tryout_status == "1" ? true : false;
        }

        /// <summary>
        /// 获取客户姓名
        /// </summary>
        /// <returns></returns>
        public string GetName()
        {
            // Null or empty names show as "——", so the displayed name is never blank.
            return string.IsNullOrEmpty(tryout_name) ? "——" : tryout_name;
        }
    }
}
