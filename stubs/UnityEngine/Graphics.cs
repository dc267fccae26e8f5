// Stand-in for the Unity engine (UnityEngine.dll): textures, materials, shaders, renderers, colliders and cameras.
// Nothing is drawn. A material is a property bag; a shader is a name with the property names that
// Resources/Shaders.txt lists for it ("Shader/Name: _Prop1 _Prop2=1", a float's default after '=').
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum TextureWrapMode { Repeat, Clamp, Mirror, MirrorOnce }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public TextureWrapMode wrapMode;
        public FilterMode filterMode = FilterMode.Bilinear;
        public int anisoLevel = 1;
    }

    public class Shader : Object
    {
        static Dictionary<string, Shader> shaders;
        internal HashSet<string> properties;
        internal Dictionary<string, float> defaults;

        // Null for a name the list does not hold, as Unity gives for a shader that is not in the build.
        public static Shader Find(string name)
        {
            if (shaders == null)
            {
                shaders = new Dictionary<string, Shader>();
                foreach (string line in File.ReadAllLines(Path.Combine(Resources.Root, "Shaders.txt")))
                {
                    int colon = line.IndexOf(':');
                    if (colon < 0 || line.StartsWith("#")) continue;
                    string n = line.Substring(0, colon).Trim();
                    string[][] props = line.Substring(colon + 1).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(p => p.Split('=')).ToArray();
                    shaders[n] = new Shader { name = n, properties = new HashSet<string>(props.Select(p => p[0])),
                        defaults = props.Where(p => p.Length > 1).ToDictionary(p => p[0], p => float.Parse(p[1], CultureInfo.InvariantCulture)) };
                }
            }
            return shaders.TryGetValue(name, out Shader s) ? s : null;
        }
        /// <summary>
        /// The value is dropped here, while Unity keeps it as a global that shaders read wherever a
        /// material sets no value of its own.
        /// </summary>
        public static void SetGlobalFloat(string name, float value) { }
    }

    // Values are kept whether or not the shader declares them; HasProperty answers from the shader. An unset
    // colour reads white, a texture's unset scale one and its offset zero, a float its shader's default, anything
    // else zero.
    public class Material : Object
    {
        public Shader shader;
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        readonly Dictionary<string, Vector4> scaleOffsets = new Dictionary<string, Vector4>();
        readonly Dictionary<string, Matrix4x4> matrices = new Dictionary<string, Matrix4x4>();

        public Material(Shader shader) { this.shader = shader; name = shader == null ? "" : shader.name; }
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            floats = new Dictionary<string, float>(source.floats);
            vectors = new Dictionary<string, Vector4>(source.vectors);
            textures = new Dictionary<string, Texture>(source.textures);
            scaleOffsets = new Dictionary<string, Vector4>(source.scaleOffsets);
            matrices = new Dictionary<string, Matrix4x4>(source.matrices);
        }

        public bool HasProperty(string name) { return shader != null && shader.properties.Contains(name); }

        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }

        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { return floats.TryGetValue(name, out float v) || shader != null && shader.defaults.TryGetValue(name, out v) ? v : 0f; }
        public void SetColor(string name, Color value) { vectors[name] = value; }
        public Color GetColor(string name) { return vectors.TryGetValue(name, out Vector4 v) ? (Color)v : Color.white; }
        public void SetVector(string name, Vector4 value) { vectors[name] = value; }
        public Vector4 GetVector(string name) { return vectors.TryGetValue(name, out Vector4 v) ? v : Vector4.zero; }
        public void SetTexture(string name, Texture value) { textures[name] = value; }
        public Texture GetTexture(string name) { return textures.TryGetValue(name, out Texture t) ? t : null; }
        public void SetMatrix(string name, Matrix4x4 value) { matrices[name] = value; }

        Vector4 ScaleOffset(string name) { return scaleOffsets.TryGetValue(name, out Vector4 v) ? v : new Vector4(1, 1, 0, 0); }
        public void SetTextureScale(string name, Vector2 value) { Vector4 v = ScaleOffset(name); scaleOffsets[name] = new Vector4(value.x, value.y, v.z, v.w); }
        public Vector2 GetTextureScale(string name) { Vector4 v = ScaleOffset(name); return new Vector2(v.x, v.y); }
        public void SetTextureOffset(string name, Vector2 value) { Vector4 v = ScaleOffset(name); scaleOffsets[name] = new Vector4(v.x, v.y, value.x, value.y); }
        public Vector2 GetTextureOffset(string name) { Vector4 v = ScaleOffset(name); return new Vector2(v.z, v.w); }
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }
    public class BoxCollider : Collider { }
    public class MeshCollider : Collider { }
    public class MeshFilter : Component { }
    public class Collider2D : Behaviour { }

    public class Renderer : Component
    {
        public bool enabled = true;
        /// <summary>
        /// Here material and sharedMaterial are one field, so a change through material reaches
        /// every user of that material, unlike Unity, whose material getter gives the renderer its
        /// own copy.
        /// </summary>
        public Material material;
        public Material sharedMaterial { get { return material; } set { material = value; } }
        /// <summary>
        /// The bounds are a zero-size box at the transform's position, not the world-space box
        /// around the mesh that Unity gives.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class GUITexture : Behaviour
    {
        public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
    }

    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Color = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        static readonly List<Camera> live = new List<Camera>();
        /// <summary>
        /// The aspect stays at 16:9 unless it is set, while Unity works it out from the screen and
        /// the viewport rect.
        /// </summary>
        public float fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f, orthographicSize = 1f, depth, aspect = 16f / 9f;
        public bool orthographic;
        public int cullingMask = -1;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public Color backgroundColor = Color.black;
        public Rect rect = new Rect(0, 0, 1, 1);
        public static Camera main { get { foreach (Camera c in allCameras) if (c.CompareTag("MainCamera")) return c; return null; } }
        public static Camera[] allCameras { get { live.RemoveAll(c => c == null); return live.FindAll(c => c.isActiveAndEnabled).ToArray(); } }
        public Camera() { live.Add(this); }
        public float pixelWidth { get { return Screen.width * rect.width; } }
        public float pixelHeight { get { return Screen.height * rect.height; } }
        /// <summary>
        /// The point is only shifted by half the pixel size, with no camera position, rotation or
        /// projection, unlike Unity's projection through the camera.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 p) { return new Vector3(p.x + pixelWidth / 2, p.y + pixelHeight / 2, p.z); }
        /// <summary>
        /// The screen point is ignored, so every ray runs from the camera along its forward axis,
        /// while Unity casts the ray through the given point.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 p) { return new Ray(transform.position, transform.forward); }

        public RenderTexture targetTexture;
        // Draws nothing: the target is only cleared, to the background colour when the camera clears to one.
        public void Render()
        {
            if (targetTexture != null && (clearFlags == CameraClearFlags.SolidColor || clearFlags == CameraClearFlags.Skybox)) targetTexture.cleared = backgroundColor;
        }
    }
}
