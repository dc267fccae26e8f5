// DecryptDES decodes nothing: no key ships with this code, so the bytes are handed back as they are, and only plain
// (not DES-wrapped) bundles load.
using System;
using System.Security.Cryptography;
using System.Text;

namespace com.sytelor
{
    /// <summary>
    /// 加密工具类
    /// </summary>
    public static class CryptographyUtility
    {
        /// <summary>
        /// MD5 of the UTF-8 text, as 32 lower-case hex digits.
        /// </summary>
        public static string EncryptMD5(string text)
        {
            using (MD5 md5 = MD5.Create())
            {
                StringBuilder sb = new StringBuilder();
                foreach (byte b in md5.ComputeHash(Encoding.UTF8.GetBytes(text)))
                {
                    sb.Append(b.ToString("x2"));
                }
                return sb.ToString();
            }
        }

        public static string EncryptBase64(byte[] bytes)
        {
            return Convert.ToBase64String(bytes);
        }

        public static byte[] DecryptDES(byte[] bytes)
        {
            return bytes;
        }
    }
}
