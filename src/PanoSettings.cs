using UnityEngine;

/// <summary>
/// On the "Pano Camera" of the Pano scene: shows a panorama's six faces as the sky around the
/// camera.
/// </summary>
public class PanoSettings : MonoBehaviour
{
    public void Set(Texture2D front, Texture2D back, Texture2D left, Texture2D right, Texture2D up, Texture2D down)
    {
        Material skybox = new Material(Shader.Find("Skybox/6 Sided"));
        skybox.SetTexture("_FrontTex", front);
        skybox.SetTexture("_BackTex", back);
        skybox.SetTexture("_LeftTex", left);
        skybox.SetTexture("_RightTex", right);
        skybox.SetTexture("_UpTex", up);
        skybox.SetTexture("_DownTex", down);
        RenderSettings.skybox = skybox;
    }
}
