/*
 * Request for panorama titles, filled at construction with the current language abbreviation and a
 * fixed app identifier.
 */
namespace com.sytelor
{
    /// <summary>
    /// VR全景主题请求数据模型
    /// </summary>
    public class PanoramaTitleRequestModel : RequestModel
    {
        /// <summary>
        /// <para>语言版本</para>
        /// <para>en | zh_cn | zh_tw</para>
        /// </summary>
        public string lang;

        public string app_identifier;


        public PanoramaTitleRequestModel()
        {
            // lang is read when the request is built, so a later language switch needs a new
            // request.
            lang = Singleton<LanguageManager>.Instance.CurrentLanguageAbbr;
            app_identifier = "BeltaNix";
        }
    }
}
