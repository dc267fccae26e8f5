/*
 * Static input helpers that give one answer for touch and mouse. The single-pointer phase queries
 * check for exactly one touch on mobile, and for mouse button 0 on Windows and macOS players and
 * in the editor, where a held button counts as stationary or moved depending on SoloDragDelta. The
 * raycast helpers test a camera ray through the mouse position against a layer. The gesture
 * properties read the scroll wheel or LeanTouch's pinch and drag values.
 */
using UnityEngine;

namespace com.sytelor
{
    /// <summary>
    /// UI不能响应3DPicking事件需要过滤，用UI raycaster不能检测到3DCollider的碰撞不能实现彻底过滤，所以自搭一个3DPicking来处理相关事件
    /// </summary>
    public static class TouchManager
    {
        #region SimpleTouch

        /// <summary>
        /// 触摸的UI物体
        /// </summary>
        public static Transform TouchedUIObject
        {
            get
            {
                // A physics raycast on the "UI" layer from NGUI's current camera; the result is
                // null when nothing is hit or the camera is null.
                RaycastHit? hit = GetRaycastHit(UICamera.currentCamera, "UI");
                return hit.HasValue ? hit.Value.collider.transform : null;
            }
        }

        /// <summary>
        /// 是否覆盖在UI上
        /// </summary>
        public static bool IsOverUI
        {
            get
            {
                // Uses UICamera's own raycast at the mouse position rather than a physics layer
                // test.
                if (UICamera.Raycast(Input.mousePosition))
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// 单只手指是否开始触摸
        /// </summary>
        public static bool IsSingleTouchBegan
        {
            get
            {
                // Two or more touches make the mobile branch false.
                if (Application.isMobilePlatform && Input.touchCount == 1)
                {
                    //手指按下时
                    if (Input.GetTouch(0).phase == TouchPhase.Began)
                    {
                        return true;
                    }
                }

                // In the editor the mouse branch also runs, even when a mobile build target is
                // set.
                if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer || Application.isEditor)
                {
                    if (Input.GetMouseButtonDown(0))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// 单只手指是否驻停
        /// </summary>
        public static bool IsSingleTouchStationary
        {
            get
            {
                if (Application.isMobilePlatform && Input.touchCount == 1)
                {
                    //手指驻停
                    if (Input.GetTouch(0).phase == TouchPhase.Stationary)
                    {
                        return true;
                    }
                }

                if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer || Application.isEditor)
                {
                    if (Input.GetMouseButton(0))
                    {
                        // With the button held, zero drag counts as stationary and any non-zero
                        // drag as moved, so each held frame is exactly one of the two.
                        if (SoloDragDelta == Vector2.zero)
                            return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// 单只手指是否移动
        /// </summary>
        public static bool IsSingleTouchMoved
        {
            get
            {
                if (Application.isMobilePlatform && Input.touchCount == 1)
                {
                    //手指记录运动
                    if (Input.GetTouch(0).phase == TouchPhase.Moved)
                    {
                        return true;
                    }
                }

                if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer || Application.isEditor)
                {
                    if (Input.GetMouseButton(0))
                    {
                        if (SoloDragDelta != Vector2.zero)
                            return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// 单只手指是否结束触摸
        /// </summary>
        public static bool IsSingleTouchEnded
        {
            get
            {
                if (Application.isMobilePlatform && Input.touchCount == 1)
                {
                    //手指离开屏幕
                    if (Input.GetTouch(0).phase == TouchPhase.Ended)
                    {
                        return true;
                    }
                }

                if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer || Application.isEditor)
                {
                    if (Input.GetMouseButtonUp(0))
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// 在摄像机上做射线检测
        /// </summary>
        /// <param name="camera">摄像机</param>
        /// <param name="layerName">层名称</param>
        /// <returns></returns>
        public static RaycastHit? GetRaycastHit(Camera camera, string layerName = "Default")
        {
            // The layer name becomes a one-bit mask: layer 5 gives 1 << 5 = 32. An unknown name
            // yields -1 from NameToLayer, and because C# masks the shift count, the mask becomes 1
            // << 31.
            return GetRaycastHit(camera, (1 << LayerMask.NameToLayer(layerName)));
        }

        /// <summary>
        /// 在摄像机上做射线检测
        /// </summary>
        /// <param name="camera">摄像机</param>
        /// <param name="layer">层名</param>
        /// <returns></returns>
        public static RaycastHit? GetRaycastHit(Camera camera, int layer)
        {
            if (camera != null)
            {
                //摄像机射线
                Ray ray = camera.ScreenPointToRay(Input.mousePosition);

                RaycastHit hit;
                // Searches at infinite distance. The nearest hit on the mask is returned, and a
                // debug line is drawn to it.
                if ((Physics.Raycast(ray, out hit, Mathf.Infinity, layer)))
                {
                    //画射线
                    Debug.DrawLine(ray.origin, hit.point, Color.blue);
                    return hit;
                }
            }
            else
            {
                Debug.LogError("Camera is Null !");
            }
            return null;
        }

        #endregion

        #region GesturePopularity

        /// <summary>
        /// 是否可缩放
        /// </summary>
        public static bool HasScale
        {
            get
            {
                // True for any wheel movement or for a pinch scale that is not exactly 1.
                if (Input.GetAxis("Mouse ScrollWheel") != 0 || Lean.Touch.LeanTouch.PinchScale != 1.0f)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// 图片缩放
        /// </summary>
        public static float PinchScale
        {
            get
            {
                if (Input.GetAxis("Mouse ScrollWheel") != 0)
                {
                    return Input.GetAxis("Mouse ScrollWheel");
                }
                // Wheel input wins when present. Otherwise the pinch is returned as a change from
                // 1: a pinch of 1.1 gives 0.1, and no pinch gives 0.
                return Lean.Touch.LeanTouch.PinchScale - 1;
            }
        }

        /// <summary>
        /// 拖动量
        /// </summary>
        public static Vector2 SoloDragDelta
        {
            // One tenth of LeanTouch's drag; for example (20, -5) becomes (2, -0.5).
            get { return Lean.Touch.LeanTouch.SoloDragDelta * 0.1f; }
        }

        #endregion
    }
}
