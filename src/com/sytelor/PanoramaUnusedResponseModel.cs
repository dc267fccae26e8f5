/*
 * Response holding an available count, kept as a string.
 */
namespace com.sytelor
{
    /// <summary>
    /// VR全景占位请求返回数据模型
    /// </summary>
    public class PanoramaUnusedResponseModel : ResponseModel
    {
        /// <summary>
        /// 可用占位数量
        /// </summary>
        public string count;

        public PanoramaUnusedResponseModel()
        {
            // Clears the inherited isWriteToCache flag for this response type.
            isWriteToCache = false;
        }
    }
}
