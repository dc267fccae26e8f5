// Stand-in for the community TextureScale script: resizes a texture in place with bilinear sampling.
using UnityEngine;

public static class TextureScale
{
    /// <summary>
    /// Works through all rows on the calling thread, whereas the community script splits them
    /// across worker threads.
    /// </summary>
    public static void Bilinear(Texture2D tex, int newWidth, int newHeight)
    {
        Color32[] src = tex.GetPixels32();
        int w = tex.width, h = tex.height;
        var dst = new Color32[newWidth * newHeight];
        for (int y = 0; y < newHeight; y++)
        {
            float fy = Mathf.Clamp((y + 0.5f) * h / newHeight - 0.5f, 0f, h - 1);
            int y0 = (int)fy, y1 = Mathf.Min(y0 + 1, h - 1);
            for (int x = 0; x < newWidth; x++)
            {
                float fx = Mathf.Clamp((x + 0.5f) * w / newWidth - 0.5f, 0f, w - 1);
                int x0 = (int)fx, x1 = Mathf.Min(x0 + 1, w - 1);
                Color32 bottom = Color32.Lerp(src[y0 * w + x0], src[y0 * w + x1], fx - x0);
                Color32 top = Color32.Lerp(src[y1 * w + x0], src[y1 * w + x1], fx - x0);
                dst[y * newWidth + x] = Color32.Lerp(bottom, top, fy - y0);
            }
        }
        tex.Resize(newWidth, newHeight);
        tex.SetPixels32(dst);
        tex.Apply();
    }
}
