/*
 * FAQ entries of title and content, plus a request that carries no fields of its own.
 */
using LitJson;

namespace com.sytelor
{
    public class FAQItemModel : ItemModel
    {
        public string title;
        public string content;
    }

    public class FAQRequestModel : RequestModel
    {
        public FAQRequestModel() : base() { }
    }
}
