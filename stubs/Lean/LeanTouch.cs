// Stand-in for Lean Touch (Carlos Wilkes): the gesture values the game reads, worked out from the engine's touches,
// or from the mouse while its left button is held.
using UnityEngine;

namespace Lean.Touch
{
    public static class LeanTouch
    {
        static int frame = -1;
        static Vector2 lastMouse, mouseDelta;

        // How far the first two fingers moved apart since the last frame (2 = twice as far apart); 1 without a pinch.
        public static float PinchScale
        {
            get
            {
                if (Input.touchCount < 2) return 1f;
                UnityEngine.Touch a = Input.GetTouch(0), b = Input.GetTouch(1);
                float before = Vector2.Distance(a.position - a.deltaPosition, b.position - b.deltaPosition);
                return before > 0f ? Vector2.Distance(a.position, b.position) / before : 1f;
            }
        }

        // The pixels one finger (or the held mouse) moved since the last frame.
        public static Vector2 SoloDragDelta
        {
            get
            {
                if (Input.touchCount == 1) return Input.GetTouch(0).deltaPosition;
                if (frame != Time.frameCount)
                {
                    Vector2 mouse = Input.mousePosition;
                    bool dragging = frame == Time.frameCount - 1 && Input.GetMouseButton(0) && !Input.GetMouseButtonDown(0);
                    mouseDelta = dragging ? mouse - lastMouse : Vector2.zero;
                    lastMouse = mouse;
                    frame = Time.frameCount;
                }
                return Input.touchCount == 0 ? mouseDelta : Vector2.zero;
            }
        }
    }
}
