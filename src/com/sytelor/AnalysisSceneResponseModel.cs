/*
 * Analytics scene response that clears isWriteToCache, overriding the base constructor's value.
 */
namespace com.sytelor
{
    public class AnalysisSceneResponseModel : ResponseModel
    {
        public AnalysisSceneResponseModel() : base()
        {
            isWriteToCache = false;
        }
    }
}
