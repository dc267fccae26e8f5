using System.Collections.Generic;

namespace com.sytelor
{
    /// <summary>
    /// 铺装风格分类字典数据模型
    /// </summary>
    public class PavingCategoryDictItemModel : ItemModel
    {
        /// <summary>
        /// <para>铺装类型ID (产品组合ID)</para>
        /// </summary>
        public string product_type_id;

        /// <summary>
        /// <para>铺装风格分类列表</para>
        /// </summary>
        public List<PavingCategoryItemModel> category_list;
    }
}
