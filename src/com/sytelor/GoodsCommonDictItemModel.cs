using System.Collections.Generic;

namespace com.sytelor
{
    /// <summary>
    /// 产品SPU字典数据模型
    /// </summary>
    public class GoodsCommonDictItemModel : ItemModel
    {
        /// <summary>
        /// <para>产品一级分类为Key</para>
        /// </summary>
        public string goods_class;

        /// <summary>
        /// <para>产品列表</para>
        /// </summary>
        public List<GoodsCommonItemModel> goods_list;
    }
}
