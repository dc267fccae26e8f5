/*
 * Maps Unity's Application.platform to short identifier strings. DeviceType gives a device label
 * and SystemType gives an operating-system label. Editor and player builds on the same OS return
 * the same value, and any platform not listed falls through to "Unknown".
 */
using UnityEngine;

namespace com.sytelor
{
    public sealed class SystemInfoUtility
    {
        #region GET
        public static string DeviceType
        {
            get
            {
                // The Windows editor and the Windows player both count as a PC device.
                if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
                {
                    return "pc";
                }
                else if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.OSXPlayer)
                {
                    return "mac";
                }
                else if (Application.platform == RuntimePlatform.Android)
                {
                    return "aphone";
                }
                else if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    // An iPhone player gets "UnKnown" with a capital K, so under ordinal
                    // comparison it is a different string from the fallback "Unknown" below.
                    return "UnKnown";
                }
                return "Unknown";
            }
        }

        /// <summary>
        /// Runs the same platform checks as DeviceType but returns OS names, so an iPhone resolves
        /// to "ios" here.
        /// </summary>
        public static string SystemType
        {
            get
            {
                if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
                {
                    return "windows";
                }
                else if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.OSXPlayer)
                {
                    return "macOS";
                }
                else if (Application.platform == RuntimePlatform.Android)
                {
                    return "android";
                }
                else if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    return "ios";
                }
                // Reached for any other platform, for example Linux or WebGL.
                return "Unknown";
            }
        }
        #endregion
    }
}
