/*
 * Renders six square views from one scene point and saves each as a PNG cube face. OnCreate builds
 * a temporary camera with a 90-degree field of view and a square aspect, so each view covers
 * exactly one face. It places the camera at renderFromPosition, or at the centre of that object's
 * Renderer bounds, and calls _RenderImage once per _direction entry. Each call rotates the camera,
 * renders the view, writes Assets/Cubmap/<name>.png and frees its textures. The camera object is
 * destroyed after the last face.
 */
using UnityEngine;
using System.IO;

public class CubemapGenerator : MonoBehaviour
{
    public Transform renderFromPosition;
    string[] _imageNames = { "Right", "Left", "Up", "Down", "Front", "Back" };
    /// <summary>
    /// Euler angles paired by index with _imageNames: negative X pitch looks up, positive looks
    /// down, and Y 180 faces backward.
    /// </summary>
    Vector3[] _direction = { 
                new Vector3(0, 90), 
                new Vector3(0, -90), 
                new Vector3(-90, 0), 
                new Vector3(90, 0),
                new Vector3(0, 0), 
                new Vector3(0, 180)
            };

    public void OnCreate()
    {
        GameObject go = new GameObject("CubmapCamera");
        Transform tform = go.transform;
        Camera camComponent = go.AddComponent<Camera>();
        camComponent.backgroundColor = Color.black;
        camComponent.clearFlags = CameraClearFlags.Color;
        camComponent.fieldOfView = 90;
        camComponent.aspect = 1;
        tform.position = renderFromPosition.position;

        if (renderFromPosition.GetComponent<Renderer>())
        {
            tform.position = renderFromPosition.GetComponent<Renderer>().bounds.center;
        }

        tform.rotation = Quaternion.identity;

        for (int i = 0; i < _direction.Length; i++)
        {
            _RenderImage(i, camComponent);
        }

        DestroyImmediate(go);
    }

    void _RenderImage(int orientation, Camera cam, int imageSize = 1024)
    {
        cam.transform.eulerAngles = _direction[orientation];

        RenderTexture rt = new RenderTexture(imageSize, imageSize, 24);
        cam.targetTexture = rt;
        cam.Render();

        // ReadPixels copies from whichever RenderTexture is active, so rt must be made active
        // first; clearing it and targetTexture afterwards lets rt be destroyed.
        RenderTexture.active = rt;
        Texture2D virtualPhoto = new Texture2D(imageSize, imageSize, TextureFormat.RGB24, false);
        virtualPhoto.ReadPixels(new Rect(0, 0, imageSize, imageSize), 0, 0);
        RenderTexture.active = null;

        cam.targetTexture = null;
        DestroyImmediate(rt);

        string path = "Assets/Cubmap";

        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }

        File.WriteAllBytes(Path.Combine(path, _imageNames[orientation] + ".png"), virtualPhoto.EncodeToPNG());
        DestroyImmediate(virtualPhoto);
    }
}
