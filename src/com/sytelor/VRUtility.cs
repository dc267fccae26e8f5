/*
 * Switches VR on or off by finding every active StereoCamera in the scene and calling EnableVR on
 * each one with the same flag.
 */
using UnityEngine;

namespace com.sytelor
{
    public sealed class VRUtility
    {
        public static void Enable(bool isEnabled)
        {
            StereoCamera[] stereoCameras = GameObject.FindObjectsOfType<StereoCamera>();
            // With no cameras found there is nothing to switch.
            if (stereoCameras == null || stereoCameras.Length == 0)
            {
                return;
            }

            foreach (var item in stereoCameras)
            {
                item.EnableVR(isEnabled);
            }
        }
    }
}
