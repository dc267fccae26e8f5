/*
 * Holds the delete status, with isWriteToCache turned off for this response.
 */
namespace com.sytelor
{
	public class PanoramaDeleteResponseModel : ResponseModel
	{
		public bool status;
		
		public PanoramaDeleteResponseModel ()
		{
			isWriteToCache = false;
		}
	}
}
