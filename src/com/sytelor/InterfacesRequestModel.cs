/*
 * Sends the VIP flag as the string "1" or "0" rather than a bool.
 */
namespace com.sytelor
{
	using LitJson;

	public class InterfacesRequestModel : RequestModel
	{
		public string is_need_vip;
		
		public InterfacesRequestModel (bool isNeedVIP)
		{
			is_need_vip = isNeedVIP ? "1" : "0";
		}
	}
}
