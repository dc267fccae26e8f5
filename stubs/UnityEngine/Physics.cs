// Stand-in for the Unity engine (UnityEngine.dll): no geometry is tested. The player points at a collider (its
// "tap3d" command) with Physics.SetTarget, and every ray hits that collider, at the given texture coordinate, while
// it is active and enabled and its layer is in the mask, until the target is set to null.
namespace UnityEngine
{
    public struct Ray
    {
        public Vector3 origin;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public Vector3 point { get; internal set; }
        public Vector2 textureCoord { get; internal set; }
    }

    // Unity's built-in layers, then the project's "360 Background" and "Light".
    public struct LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "360 Background", "Light" };
        public static int NameToLayer(string layerName) { return System.Array.IndexOf(names, layerName); }
    }

    public static class Physics
    {
        static Collider target;
        static Vector2 targetUV;

        public static void SetTarget(Collider collider, Vector2 uv)
        {
            target = collider;
            targetUV = uv;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            Collider c = target;
            if (c == null || !c.enabled || !c.gameObject.activeInHierarchy || (layerMask & (1 << c.gameObject.layer)) == 0) return false;
            float distance = Vector3.Distance(ray.origin, c.transform.position);
            if (distance > maxDistance) return false;
            hitInfo = new RaycastHit { collider = c, point = c.transform.position, textureCoord = targetUV };
            return true;
        }
    }
}
