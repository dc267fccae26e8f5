/*
 * Request to add a guest under the token's access_token, with name and mobile passed through as
 * given and the client type taken from SystemInfoUtility.
 */
namespace com.sytelor
{
    public class GuestAddRequestModel : RequestModel
    {
        public string access_token;
        public string guest_name;
        public string guest_mobile;
        public string guest_sex;
        public string guest_client_type;

        public GuestAddRequestModel(TokenResponseModel token, string name, string mobile, bool isMale) : base()
        {
            access_token = token.access_token;
            guest_name = name;
            guest_mobile = mobile;
            // Sex is encoded as "1" for male and "0" otherwise, the same code
            // GuestItemModel.IsMale reads.
            guest_sex = isMale ? "1" : "0";
            guest_client_type = SystemInfoUtility.DeviceType;
        }
    }
}
