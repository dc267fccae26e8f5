using System;
using System.IO;
using UnityEngine;

namespace com.sytelor
{
    /// <summary>
    /// Android工具类
    /// </summary>
    public sealed class AndroidUtility
    {
        public static void OpenURL(string url)
        {
            Application.OpenURL(url);
        }

        /// <summary>
        /// Opens the dialler with the number filled in.
        /// </summary>
        public static void DialPhone(string phoneNumber)
        {
            Application.OpenURL("tel:" + phoneNumber);
        }

        public static void CallPhone(string phoneNumber)
        {
            Application.OpenURL("tel:" + phoneNumber);
        }

        /// <summary>
        /// Writes the image as a JPG into the screenshot folder of the device's storage.
        /// </summary>
        public static void SaveToGallery(Texture2D tex2D)
        {
            string path = AppConfig.ScreenshotDirectory + DateTime.Now.ToString("yyyyMMddHHmmssfff") + ".jpg";
            File.WriteAllBytes(path, tex2D.EncodeToJPG());
        }

        /// <summary>
        /// Hands the downloaded package to the system installer.
        /// </summary>
        public static void APKInstall(string path)
        {
            Application.OpenURL(FileUtility.AddFileProtocoPrefixTo(path));
        }
    }
}
