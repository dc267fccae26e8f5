/*
 * Builds the login request in two forms. The password grant sends the username, hashed password,
 * device type and unique device identifier, while the refresh grant sends only the stored refresh
 * token and device type.
 */
namespace com.sytelor
{
    /// <summary>
    /// 获取 Token Request 数据模型
    /// </summary>
    public class TokenRequestModel : RequestModel
    {
        public string grant_type;
        public string username;
        public string password;
        public string refresh_token;
        public string device;
        public string series;
        public string app_identifier;

        public TokenRequestModel(string username, string password)
        {
            grant_type = "password";
            this.username = username;

            // A null or empty password is sent as null instead of being run through
            // CryptographyUtility.EncryptMD5.
            if (string.IsNullOrEmpty(password))
            {
                this.password = null;
            }
            else
            {
                this.password = CryptographyUtility.EncryptMD5(password);
            }

            device = SystemInfoUtility.DeviceType;
            series = UnityEngine.SystemInfo.deviceUniqueIdentifier; //设备序列号
            app_identifier = "YOUR_APP_IDENTIFIER";
        }

        public TokenRequestModel(TokenResponseModel token)
        {
            // username, password and series stay null in this form.
            grant_type = "refresh_token";
            refresh_token = token.refresh_token;
            device = SystemInfoUtility.DeviceType;
            app_identifier = "YOUR_APP_IDENTIFIER";
        }
    }
}
