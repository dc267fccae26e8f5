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
            return Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(text)));
        }

        public static string EncryptBase64(byte[] bytes)
        {
            return Convert.ToBase64String(bytes);
        }

        /// <summary>
        /// Decodes nothing: no key ships with this code, so the bytes are handed back as they are.
        /// Only plain (not DES-wrapped) bundles load.
        /// </summary>
        public static byte[] DecryptDES(byte[] bytes)
        {
            return bytes;
        }
    }
}
