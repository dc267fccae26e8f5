using System.Collections.Generic;

namespace com.sytelor
{
    /// <summary>
    /// 铺装类型分类字典数据模型
    /// </summary>
    public class PavingTypeDictItemModel : ItemModel
    {
        /// <summary>
        /// <para>铺装风格分类ID</para>
        /// </summary>
        public string category_id;

        /// <summary>
        /// <para>铺装类型列表</para>
        /// </summary>
        public List<PavingTypeItemModel> type_list;
    }
}
