/*
 * Sends an unbind call carrying the access token and device type; the response holds no data and
 * clears isWriteToCache.
 */
namespace com.sytelor
{
    /// <summary>
    /// 解绑 Request 数据模型
    /// </summary>
    public class UnbindRequestModel : RequestModel
    {
        public string access_token;
        public string device;

        public UnbindRequestModel(TokenResponseModel token)
        {
            access_token = token.access_token;
            device = SystemInfoUtility.DeviceType;
        }
    }

    /// <summary>
    /// 解绑 Response 数据模型
    /// </summary>
    public class UnbindResponseModel : ResponseModel
    {
        public UnbindResponseModel()
        {
            isWriteToCache = false;
        }
    }
}
