/*
 * Sets the frame-rate cap; vSync is turned off first because Unity otherwise ignores
 * targetFrameRate.
 */
using UnityEngine;

namespace com.sytelor
{
    public sealed class QualitySettingUtility
    {
        public static void SetFPS(int frameRate = 30)
        {
            QualitySettings.vSyncCount = 0;
            Application.targetFrameRate = frameRate;
        }
    }
}
