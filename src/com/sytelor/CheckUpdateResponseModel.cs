/*
 * Update-check reply fields. The constructor clears isWriteToCache, overriding the value set by
 * ResponseModel.
 */
namespace com.sytelor
{
    public class CheckUpdateResponseModel : ResponseModel
    {
        public int status;
        public string url;
        public string desc;
        public bool force_update;

        public CheckUpdateResponseModel() : base() 
        {
            isWriteToCache = false;
        }
    }
}
