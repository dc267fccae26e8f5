using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A recycling list in the way of NGUI's UIWrapContent, inside a vertical UIScrollView. The
/// children of this object are the items: they are laid out in rows of _columns cells downward
/// from this object, row r at y = -r * itemSize, and the row's wrap index is -r, so that minIndex
/// and maxIndex (-Count and 0) bound the rows. As the view moves, a row that leaves the clip region
/// is moved to the other end and filled again with the data index row * _columns + column.
/// </summary>
public class WrapContentBase : MonoBehaviour
{
    /// <summary>
    /// Height of a row.
    /// </summary>
    public int itemSize = 100;
    public int minIndex = 0;
    public int maxIndex = 0;
    /// <summary>
    /// Fills an item that scrolling has moved; realIndex is its 0-based index into the list.
    /// </summary>
    public Action<Transform, int> onInitializeItem;

    /// <summary>
    /// Items a row, and the width of each.
    /// </summary>
    [SerializeField]
    protected int _columns = 1;
    [SerializeField]
    protected float _cellWidth = 100f;

    protected UIScrollView _scrollView;
    UIPanel _panel;
    List<Transform> _items = new List<Transform>();
    int _count;

    protected virtual void Awake()
    {
        _scrollView = NGUITools.FindInParents<UIScrollView>(transform);
        _panel = _scrollView.GetComponent<UIPanel>();
        foreach (Transform t in transform)
        {
            _items.Add(t);
        }
    }

    /// <summary>
    /// Scrolls back to the top, lays the items out again and fills item i with entry i through
    /// init; items with no entry are hidden. An empty list calls callback.
    /// </summary>
    protected void InstantiateItems(int count, Action<Transform, int> init, Action callback)
    {
        _count = count;
        _scrollView.ResetPosition();
        for (int i = 0; i < _items.Count; i++)
        {
            Transform t = _items[i];
            t.localPosition = new Vector3(i % _columns * _cellWidth, -(i / _columns) * itemSize, 0f);
            t.gameObject.SetActive(i < count);
            if (i < count)
            {
                init(t, i);
            }
        }
        if (count == 0 && callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// Runs on an item that scrolling has moved, before onInitializeItem fills it.
    /// </summary>
    protected virtual void SetItemValue(Transform t)
    {
    }

    void LateUpdate()
    {
        WrapContent();
    }

    /// <summary>
    /// Moves each row that has left the clip region to the other end and fills its items again.
    /// </summary>
    protected void WrapContent()
    {
        int rows = (_items.Count + _columns - 1) / _columns;
        float extents = rows * itemSize * 0.5f;
        Vector3 center = transform.InverseTransformPoint(_panel.transform.TransformPoint(
            new Vector3(_panel.baseClipRegion.x + _panel.clipOffset.x, _panel.baseClipRegion.y + _panel.clipOffset.y, 0f)));
        for (int i = 0; i < _items.Count; i++)
        {
            Transform t = _items[i];
            int row = Mathf.RoundToInt(-t.localPosition.y / itemSize);
            int to = row;
            while (-to * itemSize - center.y > extents && to + rows <= -minIndex)
            {
                to += rows;
            }
            while (-to * itemSize - center.y < -extents && to - rows >= -maxIndex)
            {
                to -= rows;
            }
            if (to == row)
            {
                continue;
            }
            t.localPosition = new Vector3(t.localPosition.x, -to * itemSize, t.localPosition.z);
            int index = to * _columns + i % _columns;
            t.gameObject.SetActive(index < _count);
            if (index < _count)
            {
                SetItemValue(t);
                if (onInitializeItem != null)
                {
                    onInitializeItem(t, index);
                }
            }
        }
    }
}
