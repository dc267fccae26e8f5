/*
 * Reads the monitor's current resolution and sizes the game window from it. The window is either
 * full screen at that resolution or windowed at a 16:9 or 4:3 shape, chosen by the monitor's
 * aspect ratio.
 */
using UnityEngine;

namespace com.sytelor
{
    /// <summary>
    /// 分辨率
    /// </summary>
    public sealed class ResolutionUtility
    {
        /// <summary>
        /// 是否宽屏
        /// </summary>
        public static bool IsWideScreen
        {
            get
            {
                // Ratios of 1.7 or more count as wide: 1920 / 1080 ≈ 1.78 is wide, while 1280 /
                // 1024 = 1.25 is not.
                float sRate = (float)Screen.currentResolution.width / (float)Screen.currentResolution.height;

                if (sRate < 1.7f)//长宽比小于1.7
                {
                    return false;
                }

                return true;
            }
        }

        public static int ScreenWidth
        {
            get
            {
                return Screen.currentResolution.width;
            }
        }

        public static int ScreenHeight
        {
            get
            {
                return Screen.currentResolution.height;
            }
        }

        public static void SetResolution(bool isFullscreen = false)
        {
            if (isFullscreen)
            {
                Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, true);
            }
            else
            {
                // The window is 120 pixels shorter than the monitor, and its width follows from
                // that height with integer division. A 1080-high wide monitor gives height 960 and
                // width 960 * 16 / 9 = 1706. A 1024-high standard monitor gives 904 * 4 / 3 =
                // 1205.
                int heightAdd = 120;
                int windowedHeight = Screen.currentResolution.height - heightAdd;
                int windowedWidth = 0;
                if (ResolutionUtility.IsWideScreen)
                {
                    windowedWidth = windowedHeight * 16 / 9;//宽屏高宽比为16:9
                }
                else
                {
                    windowedWidth = windowedHeight * 4 / 3;//标准屏高宽比为4:3
                }
                Screen.SetResolution(windowedWidth, windowedHeight, false);
            }
        }
    }
}
