/*
 * Defines the seam-board category entry and the request for its list, scoped to the login token's
 * store id.
 */
namespace com.sytelor
{
    /// <summary>
    /// 接缝板类型
    /// </summary>
    public class SeamCategoryItemModel : ItemModel
    {
        public string id;
        public string name;
        public string order;

        public SeamCategoryItemModel()
        {
        }
    }

    /// <summary>
    /// 接缝板类型列表 Request 数据模型
    /// </summary>
    public class SeamCategoryRequestModel : RequestModel
    {
        public string store_id;

        public SeamCategoryRequestModel(TokenResponseModel token)
        {
            // token must be non-null; its store_id is copied once, at construction.
            store_id = token.store_id;
        }
    }
}
