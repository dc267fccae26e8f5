/*
 * Requests official information; the request adds no parameters of its own.
 */
namespace com.sytelor
{
	public class OfficialInfoRequestModel : RequestModel
	{
		public OfficialInfoRequestModel ()
		{
		}
	}
}
