/*
 * Analytics product response that clears isWriteToCache, overriding the base constructor's value.
 */
namespace com.sytelor
{
    public class AnalysisProductResponseModel : ResponseModel
    {
        public AnalysisProductResponseModel() : base()
        {
            isWriteToCache = false;
        }
    }
}
