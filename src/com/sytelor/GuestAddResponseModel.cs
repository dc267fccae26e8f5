/*
 * Add-guest reply. The constructor clears isWriteToCache, and JsonToObject maps a single JSON
 * object, not an array, into item.
 */
using LitJson;

namespace com.sytelor
{
    public class GuestAddResponseModel : ResponseModel
    {
        public GuestItemModel item;

        public GuestAddResponseModel() : base() 
        {
            isWriteToCache = false;
        }

        public void JsonToObject(string jsonText)
        {
            item = JsonMapper.ToObject<GuestItemModel>(jsonText);
        }
    }
}
