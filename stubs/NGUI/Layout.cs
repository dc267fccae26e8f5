// Stand-in for NGUI (Tasharen): grids and tables lay out their active children; drag-and-drop roots and containers.
using System.Collections.Generic;
using UnityEngine;

// Cells of cellWidth by cellHeight from the grid's origin, rightwards then downwards (or downwards
// then rightwards), maxPerLine to a line (0: one line).
public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical }

    public Arrangement arrangement = Arrangement.Horizontal;
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool repositionNow;

    void Start()
    {
        Reposition();
    }

    void Update()
    {
        if (repositionNow)
        {
            repositionNow = false;
            Reposition();
        }
    }

    public void Reposition()
    {
        int i = 0;
        foreach (Transform t in transform)
        {
            if (!t.gameObject.activeSelf)
            {
                continue;
            }
            int along = maxPerLine > 0 ? i % maxPerLine : i;
            int across = maxPerLine > 0 ? i / maxPerLine : 0;
            float z = t.localPosition.z;
            t.localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(along * cellWidth, -across * cellHeight, z)
                : new Vector3(across * cellWidth, -along * cellHeight, z);
            i++;
        }
    }
}

// Rows of `columns` children (0: one row), each cell as wide and high as the widgets of the largest
// child in its column and row, plus padding on every side, from the table's origin downwards.
public class UITable : MonoBehaviour
{
    public int columns;
    public Vector2 padding;
    public bool repositionNow;

    void Start()
    {
        Reposition();
    }

    void Update()
    {
        if (repositionNow)
        {
            repositionNow = false;
            Reposition();
        }
    }

    public void Reposition()
    {
        List<Transform> items = new List<Transform>();
        foreach (Transform t in transform)
        {
            if (t.gameObject.activeSelf)
            {
                items.Add(t);
            }
        }
        int cols = columns > 0 ? columns : Mathf.Max(items.Count, 1);
        Vector3[] mins = new Vector3[items.Count];
        Vector3[] maxs = new Vector3[items.Count];
        float[] colWidth = new float[cols];
        float[] rowHeight = new float[(items.Count + cols - 1) / cols];
        for (int i = 0; i < items.Count; i++)
        {
            NGUITools.WidgetBounds(transform, items[i], out mins[i], out maxs[i]);
            mins[i] -= items[i].localPosition;
            maxs[i] -= items[i].localPosition;
            colWidth[i % cols] = Mathf.Max(colWidth[i % cols], maxs[i].x - mins[i].x);
            rowHeight[i / cols] = Mathf.Max(rowHeight[i / cols], maxs[i].y - mins[i].y);
        }
        float y = 0f;
        for (int row = 0; row < rowHeight.Length; row++)
        {
            float x = 0f;
            for (int col = 0; col < cols && row * cols + col < items.Count; col++)
            {
                int i = row * cols + col;
                items[i].localPosition = new Vector3(x + padding.x - mins[i].x, y - padding.y - maxs[i].y, items[i].localPosition.z);
                x += colWidth[col] + padding.x * 2f;
            }
            y -= rowHeight[row] + padding.y * 2f;
        }
    }
}

// Centres the active child nearest the middle of the scroll view's clip region once a drag ends.
public class UICenterOnChild : MonoBehaviour
{
    public delegate void OnCenterCallback(GameObject centeredObject);

    public OnCenterCallback onCenter;
    GameObject mCenteredObject;
    UIScrollView mScrollView;

    public GameObject centeredObject
    {
        get { return mCenteredObject; }
    }

    void Start()
    {
        mScrollView = NGUITools.FindInParents<UIScrollView>(transform);
        if (mScrollView != null)
        {
            mScrollView.onDragFinished += Recenter;
        }
    }

    void Recenter()
    {
        UIPanel panel = mScrollView.GetComponent<UIPanel>();
        Transform view = mScrollView.transform;
        Vector3 middle = panel != null
            ? new Vector3(panel.baseClipRegion.x + panel.clipOffset.x, panel.baseClipRegion.y + panel.clipOffset.y, 0f)
            : Vector3.zero;
        Transform nearest = null;
        Vector3 offset = Vector3.zero;
        foreach (Transform t in transform)
        {
            if (!t.gameObject.activeSelf)
            {
                continue;
            }
            Vector3 d = view.InverseTransformPoint(t.position) - middle;
            d.z = 0f;
            if (nearest == null || d.sqrMagnitude < offset.sqrMagnitude)
            {
                nearest = t;
                offset = d;
            }
        }
        if (nearest == null)
        {
            return;
        }
        if (mScrollView.movement == UIScrollView.Movement.Horizontal)
        {
            offset.y = 0f;
        }
        else if (mScrollView.movement == UIScrollView.Movement.Vertical)
        {
            offset.x = 0f;
        }
        // The view jumps at once here, whereas NGUI's UICenterOnChild springs the panel to the
        // child over several frames through SpringPanel.
        mScrollView.MoveRelative(-offset);
        mCenteredObject = nearest.gameObject;
        if (onCenter != null)
        {
            onCenter(mCenteredObject);
        }
    }
}

public class UIDragDropRoot : MonoBehaviour
{
    public static Transform root;

    void OnEnable()
    {
        root = transform;
    }

    void OnDisable()
    {
        if (root == transform)
        {
            root = null;
        }
    }
}

public class UIDragDropContainer : MonoBehaviour
{
    public Transform reparentTarget;
}
