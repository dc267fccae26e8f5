// Stand-in for the Unity engine (UnityEngine.dll, UnityEngine.Rendering, UnityEngine.UI): the scene's render
// settings and quality settings, held as values; nothing is drawn with them.
using UnityEngine.Rendering;

namespace UnityEngine
{
    public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }

    public static class RenderSettings
    {
        public static bool fog;
        public static Color fogColor;
        public static FogMode fogMode = FogMode.ExponentialSquared;
        public static float fogDensity, fogStartDistance, fogEndDistance;
        public static AmbientMode ambientMode;
        public static Color ambientSkyColor, ambientEquatorColor, ambientGroundColor;
        public static Color ambientLight { get { return ambientSkyColor; } set { ambientSkyColor = value; } }
        public static float ambientIntensity = 1f;
        public static SphericalHarmonicsL2 ambientProbe;
        public static Cubemap customReflection;
        public static float reflectionIntensity = 1f;
        public static int reflectionBounces = 1;
        public static DefaultReflectionMode defaultReflectionMode;
        public static int defaultReflectionResolution = 128;
        public static float haloStrength, flareStrength, flareFadeSpeed;
        public static Material skybox;
    }

    public static class QualitySettings
    {
        public static int vSyncCount = 1;
    }
}

namespace UnityEngine.Rendering
{
    public enum AmbientMode { Skybox = 0, Trilight = 1, Flat = 3, Custom = 4 }
    public enum DefaultReflectionMode { Skybox, Custom }
    public struct SphericalHarmonicsL2 { }
}

// Files of the game import this namespace without using anything from it; Graphic stands for its UI types.
namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour { }
}
