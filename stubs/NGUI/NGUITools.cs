// Stand-in for NGUI (Tasharen): NGUITools and RealTime, the helpers the scripts call.
using UnityEngine;

public static class NGUITools
{
    // A copy of prefab under parent, at the parent's origin.
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = parent != null ? Object.Instantiate(prefab, parent.transform, false) : Object.Instantiate(prefab);
        if (parent != null)
        {
            Transform t = go.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    // An active object leaves its parent at once, so layouts no longer count it.
    public static void Destroy(Object obj)
    {
        GameObject go = obj as GameObject;
        if (go != null && go.activeInHierarchy)
        {
            go.transform.parent = null;
        }
        if (obj != null)
        {
            Object.Destroy(obj);
        }
    }

    public static bool GetActive(GameObject go)
    {
        return go != null && go.activeInHierarchy;
    }

    public static bool GetActive(Behaviour mb)
    {
        return mb != null && mb.enabled && mb.gameObject.activeInHierarchy;
    }

    public static T FindInParents<T>(GameObject go) where T : Component
    {
        return go != null ? FindInParents<T>(go.transform) : null;
    }

    public static T FindInParents<T>(Transform trans) where T : Component
    {
        for (Transform t = trans; t != null; t = t.parent)
        {
            T found = t.GetComponent<T>();
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    public static void MarkParentAsChanged(GameObject go)
    {
    }

    // The box around the corners of the enabled widgets under content, in relativeTo's space (zero if none).
    internal static void WidgetBounds(Transform relativeTo, Transform content, out Vector3 min, out Vector3 max)
    {
        min = max = Vector3.zero;
        bool any = false;
        foreach (UIWidget w in content.GetComponentsInChildren<UIWidget>())
        {
            if (!w.enabled)
            {
                continue;
            }
            foreach (Vector3 corner in w.worldCorners)
            {
                Vector3 p = relativeTo.InverseTransformPoint(corner);
                min = any ? Vector3.Min(min, p) : p;
                max = any ? Vector3.Max(max, p) : p;
                any = true;
            }
        }
    }
}

public static class RealTime
{
    public static float time
    {
        get { return Time.realtimeSinceStartup; }
    }
}
