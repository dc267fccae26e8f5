namespace com.sytelor
{
    /// <summary>
    /// 产品分类请求数据模型
    /// </summary>
    public class GoodsClassRequestModel : RequestModel
    {
        /// <summary>
        /// [必填]用户ID, 用户类型generic时必填
        /// </summary>
        public string user_id;

        /// <summary>
        /// [必填]用户类型, 登陆用户分为seller及staff, 未登录用户可传generic
        /// </summary>
        public string user_type;

        /// <summary>
        /// [必需]终端标识
        /// </summary>
        public string store_id;

        /// <summary>
        /// <para>结构</para>
        /// <para>可选值: flat(平) | 不设置结构属性则默认是树</para>
        /// </summary>
        public string structure;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="token"></param>
        public GoodsClassRequestModel(TokenResponseModel token, StructureType type)
        {
            // The token must not be null; all three identity fields are copied from it.
            user_id = token.user_id;
            user_type = token.user_type;
            store_id = token.store_id;

            //默认为树, 也需要传
            switch (type)
            {
                case StructureType.Flat:
                    structure = "flat";
                    break;
                case StructureType.Tree:
                    structure = "tree";
                    break;
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="token"></param>
        public GoodsClassRequestModel(TokenResponseModel token) : this(token, StructureType.Tree) { }
    }
}
