/*
 * Analytics login response that clears isWriteToCache, overriding the base constructor's value.
 */
namespace com.sytelor
{
    public class AnalysisLoginResponseModel : ResponseModel
    {
        public AnalysisLoginResponseModel() : base()
        {
            isWriteToCache = false;
        }
    }
}
