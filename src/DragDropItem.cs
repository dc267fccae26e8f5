/*
 * Lets a list row be swiped sideways to open it and swiped back to close it, driven by NGUI's
 * press and drag messages. OnPress records the touch and the swipe's start and end positions.
 * OnDragStart disables the list's scroll view for mostly horizontal drags, OnDrag moves the row,
 * and OnDragEnd springs it to rest and turns scrolling back on. rightDrag false means the row
 * expects a leftward swipe, and true means it expects a rightward one. WindowClient.LeftClient
 * holds the open row so that dragging another row closes it.
 */
using UnityEngine;
using UIFrameWork;

public class DragDropItem : MonoBehaviour
{
    /// <summary>
    /// How long the object should be pressed.
    /// </summary>

    [HideInInspector]
    public float pressAndHoldDelay = 1f;


    /// <summary>
    /// Speed of the effect.
    /// </summary>

    public float speed = 1f;
    private bool mPressed;
    private bool rightDrag = false;

    private UICamera.MouseOrTouch mTouch;
    private SpringPosition mSpring;
    private Vector3 _startPos;
    private Vector3 _endPos;
    private float startTime = 0f;
    private float journeyLength;

    public bool RighDrag
    {
        set
        {
            rightDrag = value;
        }
    }

    /// <summary>
    /// Remember the pressing touch and the start and end positions of the slide.
    /// </summary>

    protected virtual void OnPress(bool isPressed)
    {
        if (isPressed)
        {
            if (!mPressed)
            {
                mTouch = UICamera.currentTouch;
                mPressed = true;
            }
        }
        else if (mPressed && mTouch == UICamera.currentTouch)
        {
            mPressed = false;
            mTouch = null;
        }

        // This runs on both press and release, so the positions always come from where the row is
        // now. For example, closed at x = 0 gives an end of x = -200, and open at x = -200 with
        // rightDrag true gives an end of x = 0.
        if (!rightDrag)
        {
            _startPos = transform.localPosition;
            _endPos = transform.localPosition + new Vector3(-200, 0, 0);
        }
        else
        {
            _startPos = transform.localPosition;
            _endPos = transform.localPosition + new Vector3(200, 0, 0);
        }
    }

    private void OnDragStart()
    {
        Vector2 vect = mTouch.totalDelta;
        // The drag counts as horizontal only when |y/x| is at most 0.1; for example, totalDelta
        // (20, 1) gives 0.05. A vertical delta (0, 5) gives infinity and returns. A delta of (0,
        // 0) gives NaN, both comparisons are false, and it is treated as horizontal.
        float dragAngle = vect.y / vect.x;
        if (dragAngle > 0.1f || dragAngle < -0.1f)
        {
            return;
        }

        WindowClient.Instance.ClientsScrollView.enabled = false;
    }

    private void OnDrag(Vector2 delta)
    {
        // Frames that move more than one unit vertically are skipped, so the row follows only
        // horizontal motion.
        if (delta.y > 1 || delta.y < -1)
        {
            return;
        }

        if (WindowClient.Instance.LeftClient != null && WindowClient.Instance.LeftClient != this)
        {
            WindowClient.Instance.LeftClient.ResetPosition();
        }

        if (!rightDrag)
        {
            //往左拖动
            if (delta.x > 0)
            {
                return;
            }

            transform.localPosition += new Vector3(delta.x, 0, 0);
            // Distance is capped at 300 from the press position: a press at x = 0 dragged to x =
            // -320 sets the row to x = -300.
            if (Vector3.Distance(_startPos, transform.localPosition) > 300)
            {
                transform.localPosition = _startPos + new Vector3(-300, 0, 0);
            }

        }
        else
        {
            //往右拖动
            if (delta.x < 0)
            {
                return;
            }

            transform.localPosition += new Vector3(delta.x, 0, 0);

            if (Vector3.Distance(_startPos, transform.localPosition) > 300)
            {
                transform.localPosition = _startPos + new Vector3(300, 0, 0);
            }
        }
    }

    private void OnDragEnd()
    {
        if (!rightDrag)
        {
            // With a press at x = 0 the row opens only if released past x = -200; released at x =
            // -150 it springs back to 0. An open row always springs 200 to the right on release
            // and returns to left-swipe mode.
            if (transform.localPosition.x < _endPos.x)
            {
                GetComponent<SpringPosition>().target = _endPos;
                GetComponent<SpringPosition>().enabled = true;
                WindowClient.Instance.LeftClient = this;
                rightDrag = true;
            }
            else
            {
                GetComponent<SpringPosition>().target = _startPos;
                GetComponent<SpringPosition>().enabled = true;
            }
        }
        else
        {
            GetComponent<SpringPosition>().target = _endPos;
            GetComponent<SpringPosition>().enabled = true;
            rightDrag = false;
        }

        WindowClient.Instance.ClientsScrollView.enabled = true;
    }

    public void ResetPosition()
    {
        // Springs the row to x = 0 on its current y and puts it back in left-swipe mode. OnDrag
        // calls this on the previously open row.
        GetComponent<SpringPosition>().target = new Vector3(0, transform.localPosition.y, 0);
        GetComponent<SpringPosition>().enabled = true;
        rightDrag = false;
    }
}
