/*
 * Sends link opening, phone dialling and calling, and saving pictures to the gallery to the
 * matching platform helper based on Application.platform. Where a platform has no branch, the call
 * either does nothing or uses a desktop fallback.
 */
using UnityEngine;

namespace com.sytelor
{
    public sealed class NativeManager
    {
        /// <summary>
        /// 打开链接
        /// </summary>
        static public void OpenURL(string url)
        {
            // Desktop editors and players use Unity's own Application.OpenURL. A platform that
            // matches none of the three branches gets no action.
            if (Application.platform == RuntimePlatform.WindowsEditor ||
                Application.platform == RuntimePlatform.WindowsPlayer ||
                Application.platform == RuntimePlatform.OSXEditor ||
                Application.platform == RuntimePlatform.OSXPlayer)
            {
                Application.OpenURL(url);
            }
            else if (Application.platform == RuntimePlatform.Android)
            {
                AndroidUtility.OpenURL(url);
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                IOSUtility.OpenURL(url);
            }
        }

        /// <summary>
        /// 拨打电话
        /// </summary>
        static public void DialPhone(string phoneNumber)
        {
            // Only Android has a dial path, so on every other platform this method does nothing.
            if (Application.platform == RuntimePlatform.Android)
            {
                AndroidUtility.DialPhone(phoneNumber);
            }
        }

        /// <summary>
        /// 呼叫电话
        /// </summary>
        static public void CallPhone(string phoneNumber)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                // On phones the number is shown in a confirmation popup, and the native call runs
                // only if the user confirms. The cancel action is null.
                PopupsManager.ShowConfirm(phoneNumber, "呼叫", "取消", delegate {
                    AndroidUtility.CallPhone(phoneNumber);
                }, null);
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                PopupsManager.ShowConfirm(phoneNumber, "呼叫", "取消", delegate {
                    IOSUtility.CallPhone(phoneNumber);
                }, null);
            }
            else
            {
                // Platforms without a calling branch only show the number in an alert.
                PopupsManager.ShowAlert("咨询电话", phoneNumber, "知道了", null);
            }
        }

        /// <summary>
        /// 图片保存到相册(注意：仅能在有线程下操作)
        /// </summary>
        static public void SaveToGallery(Texture2D tex2D)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                AndroidUtility.SaveToGallery(tex2D);
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                IOSUtility.SaveToGallery(tex2D, "TileAlbum");
            }

            // The toast sits outside the platform checks, so it shows on every platform.
            PopupsManager.ShowToastShortTime("图片已保存到相册");
        }
    }
}
