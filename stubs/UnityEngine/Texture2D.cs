// Stand-in for the Unity engine (UnityEngine.dll): Texture2D with real RGBA pixels (row 0 at the bottom, as in
// Unity), PNG/JPG through StbImageSharp and StbImageWriteSharp; render textures that nothing draws into, so a
// read from them or a screenshot is the cleared colour.
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
    public class Texture2D : Texture
    {
        public TextureFormat format = TextureFormat.RGBA32;
        Color32[] pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }
        /// <summary>
        /// The mipmap argument is ignored and no mip levels are made, where Unity builds a mip
        /// chain when it is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.format = format;
            Resize(width, height);
        }

        static Texture2D white, black;
        public static Texture2D whiteTexture { get { return white != null ? white : white = Filled(new Color32(255, 255, 255, 255)); } }
        public static Texture2D blackTexture { get { return black != null ? black : black = Filled(new Color32(0, 0, 0, 255)); } }
        static Texture2D Filled(Color32 c)
        {
            var t = new Texture2D(4, 4);
            for (int i = 0; i < t.pixels.Length; i++) t.pixels[i] = c;
            return t;
        }

        public bool Resize(int width, int height)
        {
            this.width = width;
            this.height = height;
            // Clears the pixels to transparent black here; Unity leaves a resized texture's
            // contents undefined.
            pixels = new Color32[width * height];
            return true;
        }

        public Color32[] GetPixels32() { return (Color32[])pixels.Clone(); }
        public void SetPixels32(Color32[] colors) { SetPixels32(0, 0, width, height, colors); }
        public void SetPixels32(int x, int y, int blockWidth, int blockHeight, Color32[] colors)
        {
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                    if (x + i >= 0 && x + i < width && y + j >= 0 && y + j < height) pixels[(y + j) * width + x + i] = colors[j * blockWidth + i];
        }
        /// <summary>
        /// Both Apply overloads do nothing here, since the pixels live only in this array; Unity
        /// uploads them to the GPU.
        /// </summary>
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }

        // A PNG becomes ARGB32 and a JPG RGB24, as in Unity; the texture takes the image's size.
        public bool LoadImage(byte[] data)
        {
            ImageResult image;
            try { image = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
            catch (System.Exception) { return false; }
            Resize(image.Width, image.Height);
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    int s = ((height - 1 - y) * width + x) * 4;
                    pixels[y * width + x] = new Color32(image.Data[s], image.Data[s + 1], image.Data[s + 2], image.Data[s + 3]);
                }
            format = data.Length > 1 && data[0] == 0xFF && data[1] == 0xD8 ? TextureFormat.RGB24 : TextureFormat.ARGB32;
            return true;
        }

        byte[] Encode(bool png, int quality)
        {
            bool alpha = png && format != TextureFormat.RGB24;
            int n = alpha ? 4 : 3;
            var data = new byte[width * height * n];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    Color32 c = pixels[(height - 1 - y) * width + x];
                    int d = (y * width + x) * n;
                    data[d] = c.r;
                    data[d + 1] = c.g;
                    data[d + 2] = c.b;
                    if (alpha) data[d + 3] = c.a;
                }
            var components = alpha ? StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha : StbImageWriteSharp.ColorComponents.RedGreenBlue;
            using (var stream = new MemoryStream())
            {
                if (png) new ImageWriter().WritePng(data, width, height, components, stream);
                else new ImageWriter().WriteJpg(data, width, height, components, stream, quality);
                return stream.ToArray();
            }
        }
        public byte[] EncodeToPNG() { return Encode(true, 0); }
        public byte[] EncodeToJPG() { return EncodeToJPG(75); }
        public byte[] EncodeToJPG(int quality) { return Encode(false, quality); }

        // Copies from the active render texture, or the screen when none is active: nothing is drawn, so both
        // hold their cleared colour.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            Color32 c = RenderTexture.active != null ? RenderTexture.active.cleared : new Color32(0, 0, 0, 255);
            for (int j = 0; j < (int)source.height; j++)
                for (int i = 0; i < (int)source.width; i++)
                    if (destX + i < width && destY + j < height) pixels[(destY + j) * width + destX + i] = c;
        }

        internal static Texture2D FromFile(string file, string name)
        {
            var t = new Texture2D(2, 2) { name = name };
            return t.LoadImage(File.ReadAllBytes(file)) ? t : null;
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;
        public bool useMipMap;
        public int antiAliasing = 1;
        public int depth;
        internal Color32 cleared = new Color32(0, 0, 0, 255);
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
        }
    }

    public class Cubemap : Texture { }

    public static partial class ScreenCapture
    {
        // The screen shows nothing: a black PNG of the screen's size (times superSize).
        static partial void Capture(string filename, int superSize)
        {
            int k = superSize > 1 ? superSize : 1;
            File.WriteAllBytes(filename, new Texture2D(Screen.width * k, Screen.height * k, TextureFormat.RGB24, false).EncodeToPNG());
        }
    }
}
