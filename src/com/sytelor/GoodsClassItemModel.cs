using System.Collections.Generic;

namespace com.sytelor
{
    /// <summary>
    /// 产品分类数据模型
    /// </summary>
    public class GoodsClassItemModel : ItemModel
    {
        /// <summary>
        /// <para>分类ID</para>
        /// </summary>
        public string stc_id;

        /// <summary>
        /// <para>分在名称</para>
        /// </summary>
        public string stc_name;

        /// <summary>
        /// <para>父分类ID</para>
        /// </summary>
        public string stc_parent_id;

        /// <summary>
        /// <para>排序</para>
        /// </summary>
        public string stc_sort;

        /// <summary>
        /// <para>下级分类列表</para>
        /// </summary>
        public List<GoodsClassItemModel> stc_children;
    }
}
