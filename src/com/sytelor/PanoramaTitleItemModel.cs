/*
 * Plain panorama title entry with an id and a name.
 */
namespace com.sytelor
{
    /// <summary>
    /// VR全景标题数据模型
    /// </summary>
    public class PanoramaTitleItemModel : ItemModel
    {
        public string id;

        public string name;

        public PanoramaTitleItemModel() { }
    }
}
