/*
 * Defines smart-home category entries and the request for their list, which sends only the store
 * id copied from the login token at construction.
 */
namespace com.sytelor
{
    /// <summary>
    /// 智能家居分类
    /// </summary>
    public class SmartHomeCategoryItemModel : ItemModel
    {
        public string id;
        public string name;
        public string order;

        public SmartHomeCategoryItemModel()
        {
        }
    }

    /// <summary>
    /// 智能家居分类列表 Request 数据模型
    /// </summary>
    public class SmartHomeCategoryRequestModel : RequestModel
    {
        public string store_id;

        public SmartHomeCategoryRequestModel(TokenResponseModel token)
        {
            store_id = token.store_id;
        }
    }
}
