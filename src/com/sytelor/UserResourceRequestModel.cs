/*
 * Requests the store's resource settings by store id, and the response returns product_image_dir
 * as a plain string.
 */
namespace com.sytelor
{
    /// <summary>
    /// 获取用户资源 Request 数据模型
    /// </summary>
    public class UserResourceRequestModel : RequestModel
    {
        public string store_id;

        public UserResourceRequestModel(TokenResponseModel token)
        {
            store_id = token.store_id;
        }
    }

    public class UserResourceResponseModel : ResponseModel
    {
        public string product_image_dir;

        public UserResourceResponseModel()
        { }
    }
}
