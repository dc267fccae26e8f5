/*
 * Holds panorama titles parsed from a JSON array of objects with id and name.
 */
using LitJson;
using System.Collections.Generic;

namespace com.sytelor
{
    /// <summary>
    /// 我VR全景返回数据模型
    /// </summary>
    public class PanoramaTitleResponseModel : ResponseModel
    {
        /// <summary>
        /// <para>全景列表</para>
        /// </summary>
        public List<PanoramaTitleItemModel> list;

        public PanoramaTitleResponseModel() { }

        public void JsonToObject(string jsonText)
        {
            // The text must be a top-level array, and each call replaces list with the mapped
            // result.
            list = JsonMapper.ToObject<List<PanoramaTitleItemModel>>(jsonText);
        }
    }
}
