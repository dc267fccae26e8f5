using UnityEngine;
using com.sytelor;

/// <summary>
/// Turns a room camera where it stands: a drag that starts off the UI turns it with the pointer, the wheel or a pinch
/// off the UI zooms it, and while AppConfig.IsAutoRotateCamera is set it turns slowly by itself between drags. In the
/// tile move and rotate modes the drag and the zoom are the tiles' (PavingAreaController), not the camera's.
/// </summary>
public class MouseOrbitZoom : MonoBehaviour
{
    /// <summary>
    /// True from the first move of such a drag until the touch ends.
    /// </summary>
    public static bool IsRotating;

    bool _isDragging;

    void Update()
    {
        bool isTileMode = AppConfig.IsEnableTileOffset || AppConfig.IsEnableTileRotation;
        if (TouchManager.IsSingleTouchBegan)
        {
            _isDragging = !TouchManager.IsOverUI && !isTileMode;
        }
        else if (TouchManager.IsSingleTouchMoved && _isDragging)
        {
            Vector2 delta = TouchManager.SoloDragDelta;
            Vector3 angles = transform.localEulerAngles;
            float pitch = angles.x > 180f ? angles.x - 360f : angles.x;
            transform.localEulerAngles = new Vector3(Mathf.Clamp(pitch - delta.y, -85f, 85f), angles.y + delta.x, 0f);
            IsRotating = true;
        }
        else if (TouchManager.IsSingleTouchEnded)
        {
            _isDragging = false;
            IsRotating = false;
        }
        else if (TouchManager.HasScale && !TouchManager.IsOverUI && !isTileMode)
        {
            // A wheel notch of 0.1 narrows the view by 3 degrees.
            Camera cam = GetComponent<Camera>();
            cam.fieldOfView = Mathf.Clamp(cam.fieldOfView - TouchManager.PinchScale * 30f, 20f, 90f);
        }

        if (AppConfig.IsAutoRotateCamera && !_isDragging)
        {
            // A full turn a minute.
            transform.localEulerAngles += new Vector3(0f, 6f * Time.deltaTime, 0f);
        }
    }
}
