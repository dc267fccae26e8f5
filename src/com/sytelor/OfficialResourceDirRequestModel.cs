/*
 * Requests resource directories, tagging the request with the device type.
 */
namespace com.sytelor
{
	public class OfficialResourceDirRequestModel : RequestModel
	{
		public string device;
		
		public OfficialResourceDirRequestModel ()
		{
			device = SystemInfoUtility.DeviceType;
		}
	}
}
