using System;
using UnityEngine;

/// <summary>
/// Helpers shared by the windows and items.
/// </summary>
public static class GameUtility
{
    /// <summary>
    /// The first descendant of root with that name, inactive ones included, or null.
    /// </summary>
    public static GameObject FindChild(Transform root, string name)
    {
        foreach (Transform child in root)
        {
            if (child.name == name)
            {
                return child.gameObject;
            }
            GameObject found = FindChild(child, name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    public static void SaveDestory(GameObject go)
    {
        if (go != null)
        {
            UnityEngine.Object.Destroy(go);
        }
    }

    public static GameObject CreatItem(GameObject parent, GameObject prefab)
    {
        return CreatItem(parent, prefab, Vector3.zero, Vector3.one);
    }

    public static GameObject CreatItem(GameObject parent, GameObject prefab, Vector3 localPos, Vector3 scale)
    {
        GameObject go = UnityEngine.Object.Instantiate(prefab, parent.transform, false);
        go.name = prefab.name;
        go.transform.localPosition = localPos;
        go.transform.localScale = scale;
        return go;
    }

    /// <summary>
    /// Makes parent hold count items of prefab: existing children are reused, missing ones are
    /// created and the surplus is hidden. each is called for every item with its index, done once
    /// at the end.
    /// </summary>
    public static void InstantiatePrefabList(int count, Transform parent, GameObject prefab, Action<GameObject, int> each, Action done = null)
    {
        for (int i = 0; i < count; i++)
        {
            GameObject go = i < parent.childCount ? parent.GetChild(i).gameObject : CreatItem(parent.gameObject, prefab);
            go.SetActive(true);
            if (each != null)
            {
                each(go, i);
            }
        }
        for (int i = count; i < parent.childCount; i++)
        {
            parent.GetChild(i).gameObject.SetActive(false);
        }
        if (done != null)
        {
            done();
        }
    }

    /// <summary>
    /// Shows tex in the UITexture, scaled to fit within max pixels on its longer side while
    /// keeping its aspect.
    /// </summary>
    public static void AdjustImageSize(int max, Texture2D tex, UITexture texture)
    {
        texture.mainTexture = tex;
        if (tex == null || tex.width <= 0 || tex.height <= 0)
        {
            return;
        }
        float scale = (float)max / Mathf.Max(tex.width, tex.height);
        texture.width = Mathf.RoundToInt(tex.width * scale);
        texture.height = Mathf.RoundToInt(tex.height * scale);
    }

    /// <summary>
    /// Puts text in the label on one line, cut and ended with ending ("..." when null) where it
    /// is wider than the label. A CJK character counts one font size wide, any other half.
    /// </summary>
    public static void LabelWarp(UILabel label, string text, string ending = null)
    {
        if (ending == null)
        {
            ending = "...";
        }
        text = text ?? string.Empty;
        if (TextWidth(label, text) <= label.width)
        {
            label.text = text;
            return;
        }
        int length = text.Length;
        while (length > 0 && TextWidth(label, text.Substring(0, length) + ending) > label.width)
        {
            length--;
        }
        label.text = text.Substring(0, length) + ending;
    }

    private static float TextWidth(UILabel label, string text)
    {
        float width = 0f;
        foreach (char c in text)
        {
            width += c >= 0x2E80 ? label.fontSize : label.fontSize * 0.5f;
        }
        return width;
    }
}
