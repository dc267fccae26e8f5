/*
 * Holds the panorama list that LitJson parses from a JSON array.
 */
using LitJson;
using System.Collections.Generic;

namespace com.sytelor
{
    /// <summary>
    /// VR全景请求返回数据模型
    /// </summary>
    public class PanoramaResponseModel : ResponseModel
    {
        /// <summary>
        /// <para>全景列表</para>
        /// </summary>
        public List<PanoramaItemModel> list;

        public PanoramaResponseModel() { }

        public void JsonToObject(string jsonText)
        {
            // The text must be a top-level JSON array whose elements map by field name onto
            // PanoramaItemModel. Each call replaces list.
            list = JsonMapper.ToObject<List<PanoramaItemModel>>(jsonText);
        }
    }
}
