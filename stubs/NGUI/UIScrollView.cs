// Stand-in for NGUI (Tasharen): scroll views move their content by the drag, springs ease positions over game time.
using UnityEngine;

// Moving the view moves its transform and shifts the panel's clip offset back, so the clipped area stays put.
public class UIScrollView : MonoBehaviour
{
    public enum Movement { Horizontal, Vertical, Unrestricted }
    public enum DragEffect { None, Momentum, MomentumAndSpring }
    public delegate void OnDragNotification();

    public Movement movement = Movement.Horizontal;
    public DragEffect dragEffect = DragEffect.MomentumAndSpring;
    public OnDragNotification onDragFinished;
    Vector3 mStartPosition;
    bool mDragged;

    void Awake()
    {
        mStartPosition = transform.localPosition;
    }

    // True when the widgets inside are wider than the clip region.
    public bool canMoveHorizontally
    {
        get
        {
            UIPanel panel = GetComponent<UIPanel>();
            Vector3 min, max;
            NGUITools.WidgetBounds(transform, transform, out min, out max);
            return movement != Movement.Vertical && panel != null && max.x - min.x > panel.baseClipRegion.z;
        }
    }

    // Back to where the view started.
    public void ResetPosition()
    {
        MoveRelative(mStartPosition - transform.localPosition);
    }

    public void MoveRelative(Vector3 relative)
    {
        MovePanel(transform, relative);
    }

    internal static void MovePanel(Transform t, Vector3 relative)
    {
        t.localPosition += relative;
        UIPanel panel = t.GetComponent<UIPanel>();
        if (panel != null)
        {
            panel.clipOffset -= new Vector2(relative.x, relative.y);
        }
    }

    // A press stops a running spring; the release after a drag runs onDragFinished.
    public void Press(bool pressed)
    {
        if (!enabled || !gameObject.activeInHierarchy)
        {
            return;
        }
        if (pressed)
        {
            mDragged = false;
            SpringPanel spring = GetComponent<SpringPanel>();
            if (spring != null)
            {
                spring.enabled = false;
            }
        }
        else if (mDragged)
        {
            mDragged = false;
            if (onDragFinished != null)
            {
                onDragFinished();
            }
        }
    }

    // Moves by the current touch's delta along the allowed axes.
    public void Drag()
    {
        if (!enabled || !gameObject.activeInHierarchy || UICamera.currentTouch == null)
        {
            return;
        }
        Vector2 delta = UICamera.currentTouch.delta;
        if (movement == Movement.Horizontal)
        {
            delta.y = 0f;
        }
        else if (movement == Movement.Vertical)
        {
            delta.x = 0f;
        }
        mDragged = true;
        MoveRelative(delta);
    }
}

// Hands the presses and drags on its object to the scroll view above it.
public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;

    void OnPress(bool pressed)
    {
        if (scrollView == null)
        {
            scrollView = NGUITools.FindInParents<UIScrollView>(transform);
        }
        if (scrollView != null && enabled)
        {
            scrollView.Press(pressed);
        }
    }

    void OnDrag(Vector2 delta)
    {
        if (scrollView != null && enabled)
        {
            scrollView.Drag();
        }
    }
}

// Eases the panel's position to target (moving the clip offset with it), then turns itself off.
public class SpringPanel : MonoBehaviour
{
    public Vector3 target = Vector3.zero;
    public float strength = 10f;

    void Update()
    {
        Vector3 after = SpringPosition.Step(transform.localPosition, target, strength);
        if (after == target)
        {
            enabled = false;
        }
        UIScrollView.MovePanel(transform, after - transform.localPosition);
    }
}

// Eases the local position to target, then turns itself off.
public class SpringPosition : MonoBehaviour
{
    public Vector3 target = Vector3.zero;
    public float strength = 10f;

    void Update()
    {
        Vector3 after = Step(transform.localPosition, target, strength);
        if (after == target)
        {
            enabled = false;
        }
        transform.localPosition = after;
    }

    // One frame of an exponential approach; within 0.1 units it arrives.
    internal static Vector3 Step(Vector3 from, Vector3 to, float strength)
    {
        Vector3 next = Vector3.Lerp(from, to, 1f - Mathf.Exp(-strength * Time.deltaTime));
        return (next - to).sqrMagnitude < 0.01f ? to : next;
    }
}
