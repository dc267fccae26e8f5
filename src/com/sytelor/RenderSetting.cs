/*
 * Holds, as serialized component fields, one value for each of Unity's RenderSettings properties
 * with the same name and type, so that ambient, fog, reflection, flare and halo settings can
 * travel with a prefab or bundle rather than a scene.
 */
using UnityEngine;
using UnityEngine.Rendering;

namespace com.sytelor
{
    /// <summary>
    /// Render settings carried by a room bundle's root; RoomSceneItemModel copies them into
    /// RenderSettings when the room opens.
    /// </summary>
    public class RenderSetting : MonoBehaviour
    {
        public Color AmbientEquatorColor;
        public Color AmbientGroundColor;
        public float AmbientIntensity;
        public Color AmbientLight;
        public SphericalHarmonicsL2 AmbientProbe;
        public Color AmbientSkyColor;
        public Cubemap CustomReflection;
        public DefaultReflectionMode DefaultReflectionMode;
        public int DefaultReflectionResolution;
        public float FlareFadeSpeed;
        public float FlareStrength;
        public bool Fog;
        public Color FogColor;
        public float FogDensity;
        public float FogEndDistance;
        public FogMode FogMode;
        public float FogStartDistance;
        public float HaloStrength;
        public int ReflectionBounces;
        public float ReflectionIntensity;
    }
}
