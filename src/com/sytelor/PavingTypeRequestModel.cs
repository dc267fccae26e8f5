namespace com.sytelor
{
    /// <summary>
    /// 铺装类型请求数据模型
    /// </summary>
    public class PavingTypeRequestModel : RequestModel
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
        public PavingTypeRequestModel(TokenResponseModel token)
        {
            // The token must not be null.
            store_id = token.store_id;
            // The language is captured at construction, so requests built before a language switch
            // still send the old language.
            lang = Singleton<LanguageManager>.Instance.CurrentLanguageAbbr;
        }
    }
}
