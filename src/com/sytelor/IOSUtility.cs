/*
 * Writes a texture as a JPG file into the screenshot directory from AppConfig.
 */
using System.IO;
using UnityEngine;

namespace com.sytelor
{
    /// <summary>
    /// IOS工具类
    /// </summary>
    public sealed class IOSUtility
    {
        /// <summary>
        /// 用会话隐藏浏览打开URL
        /// </summary>
        /// <param name="url"></param>
        public static void OpenURL(string url)
        {
        }

        /// <summary>
        /// 拨打电话
        /// </summary>
        /// <param name="phoneNumber"></param>
        public static void CallPhone(string phoneNumber)
        {
        }

        /// <summary>
        /// 保存图片到截图目录
        /// </summary>
        /// <param name="tex2D"></param>
        /// <param name="fileName"></param>
        public static void SaveToGallery(Texture2D tex2D, string fileName = "BeltaNix")
        {
            // Quality 100 is the highest JPG setting.
            byte[] bytes = tex2D.EncodeToJPG(100);

            // The path is plain concatenation, so ScreenshotDirectory must end with a separator;
            // with the default name each save overwrites the previous image.
            string filePathName = AppConfig.ScreenshotDirectory + fileName + ".jpg";

            File.WriteAllBytes(filePathName, bytes);
        }
    }
}
