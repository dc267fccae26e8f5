/*
 * Scheme-share reply that clears isWriteToCache, overriding the base constructor's value.
 */
namespace com.sytelor
{
    public class RecordSchemeShareResponseModel : ResponseModel
    {
        public RecordSchemeShareResponseModel() : base()
        {
            isWriteToCache = false;
        }
    }
}
