namespace com.sytelor
{
    /// <summary>
    /// 铺装风格分类请求数据模型
    /// </summary>
    public class PavingCategoryRequestModel : RequestModel
    {
        /// <summary>
        /// <para>终端标识 (使用模拟器的device_test_key标记)</para>
        /// </summary>
        public string store_id;

        /// <summary>
        /// <para>语言版本</para>
        /// <para>en | zh_cn | zh_tw</para>
        /// </summary>
        public string lang;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="token"></param>
        public PavingCategoryRequestModel(TokenResponseModel token)
        {
            // The token must not be null.
            store_id = token.store_id;
            // The language is captured at construction; after a language switch, build a new
            // request.
            lang = Singleton<LanguageManager>.Instance.CurrentLanguageAbbr;
        }
    }
}
