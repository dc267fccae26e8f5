/*
 * Holds the login token along with its owner's user, store and account fields; the other request
 * models copy access_token or store_id from it.
 */
using System;

namespace com.sytelor
{
    /// <summary>
    /// 获取 Token Response 数据模型
    /// </summary>
    public class TokenResponseModel : ResponseModel
    {
        public string access_token;
        public string expires_in;
        public string refresh_token;
        public string user_type;
        public string user_id;
        public string store_id;
        public string user_name;
        public string panorama_count;

        public TokenResponseModel()
        { }

        /// <summary>
        /// 是否是试用账号
        /// </summary>
        /// <returns></returns>
        public bool IsTryoutAccount()
        {
            return user_type == "2" ? true : false;
        }

        /// <summary>
        /// 是否已失效
        /// </summary>
        /// <returns></returns>
        public bool IsExpires()
        {
            var result = DateTime.Compare(DateTime.Now, DateTimeUtility.ConvertToDateTime(expires_in));
            // Compare is negative only while now is before the expiry time, so the token counts as
            // expired at exactly that moment and after it.
            return result < 0 ? false : true;
        }

    }
}
