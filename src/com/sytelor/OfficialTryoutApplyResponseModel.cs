/*
 * Sets isWriteToCache to false for this tryout response.
 */
namespace com.sytelor
{
	public class OfficialTryoutApplyResponseModel : ResponseModel
	{
		public string tryout_name;
		
		public OfficialTryoutApplyResponseModel ()
		{
			isWriteToCache = false;
		}
	}
}
