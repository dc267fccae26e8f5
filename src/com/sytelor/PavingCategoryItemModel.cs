namespace com.sytelor
{
    /// <summary>
    /// 铺装风格分类数据模型
    /// </summary>
    public class PavingCategoryItemModel : ItemModel
    {
        /// <summary>
        /// <para>铺装类型ID (产品组合ID)</para>
        /// </summary>
        public string product_type_id;

        /// <summary>
        /// <para>编号 (pc_id)</para>
        /// </summary>
        public string id;

        /// <summary>
        /// <para>分类名称 (pc_name)</para>
        /// </summary>
        public string name;

        /// <summary>
        /// <para>排序 (pc_sort)</para>
        /// </summary>
        public string order;
    }
}
