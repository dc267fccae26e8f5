using UnityEngine;

/// <summary>
/// Side-by-side stereo for a headset viewer. With VR on, this camera draws the left eye into the
/// left half of the screen, and a twin camera one eye distance to the right draws the right half.
/// </summary>
public class StereoCamera : MonoBehaviour
{
    const float EyeDistance = 0.064f;

    Camera _rightEye;
    Rect _rect;

    public void EnableVR(bool isEnabled)
    {
        Camera cam = GetComponent<Camera>();
        if (isEnabled && _rightEye == null)
        {
            _rect = cam.rect;
            GameObject go = new GameObject(name + " Right");
            go.transform.SetParent(transform, false);
            go.transform.localPosition = new Vector3(EyeDistance, 0f, 0f);
            _rightEye = go.AddComponent<Camera>();
            _rightEye.fieldOfView = cam.fieldOfView;
            _rightEye.nearClipPlane = cam.nearClipPlane;
            _rightEye.farClipPlane = cam.farClipPlane;
            _rightEye.depth = cam.depth;
            _rightEye.cullingMask = cam.cullingMask;
            _rightEye.clearFlags = cam.clearFlags;
            _rightEye.backgroundColor = cam.backgroundColor;
            cam.rect = new Rect(0f, 0f, 0.5f, 1f);
            _rightEye.rect = new Rect(0.5f, 0f, 0.5f, 1f);
        }
        else if (!isEnabled && _rightEye != null)
        {
            Destroy(_rightEye.gameObject);
            _rightEye = null;
            cam.rect = _rect;
        }
    }
}
