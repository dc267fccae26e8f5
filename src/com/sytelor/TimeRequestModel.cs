/*
 * Requests the server time; the response keeps it as a string and clears the inherited
 * isWriteToCache flag.
 */
namespace com.sytelor
{
    /// <summary>
    /// 服务器时间 Request 数据模型
    /// </summary>
    public class TimeRequestModel : RequestModel
    {
        public TimeRequestModel()
        {

        }
    }

    /// <summary>
    /// 服务器时间 Response 数据模型
    /// </summary>
    public class TimeResponseModel : ResponseModel
    {
        public string time;

        public TimeResponseModel()
        {
            isWriteToCache = false;
        }
    }
}
