using UnityEngine;
using com.sytelor;

/// <summary>
/// Turns a room camera where it stands: a drag that starts off the UI turns it with the pointer.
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
        if (TouchManager.IsSingleTouchBegan)
        {
            _isDragging = !TouchManager.IsOverUI;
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
    }
}
