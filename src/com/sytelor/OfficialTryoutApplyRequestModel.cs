/*
 * Builds a tryout application from the guest's name, mobile and server time, plus a token derived
 * from that time.
 */
namespace com.sytelor
{
	public class OfficialTryoutApplyRequestModel : RequestModel
	{
		public string guest_name;
		public string guest_mobile;
		public string time;
		public string token;
		public string app_identifier;
		
		public OfficialTryoutApplyRequestModel (string name, string mobile, string serverTime)
		{
			guest_name = name;
			guest_mobile = mobile;
			time = serverTime;
			// MD5 of the time plus a fixed suffix; the 8 characters from index 10 are kept.
			token = CryptographyUtility.EncryptMD5 (serverTime + "official").Substring (10, 8);
			app_identifier = "BeltaNix";
		}
	}
}
