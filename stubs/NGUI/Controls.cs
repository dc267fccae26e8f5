// Stand-in for NGUI (Tasharen): toggles, sliders and buttons keep their state and answer clicks; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
    static readonly List<UIToggle> list = new List<UIToggle>();

    public static UIToggle current;

    public int group;
    public bool startsActive;
    public bool optionCanBeNone;
    public readonly List<EventDelegate> onChange = new List<EventDelegate>();

    bool mIsActive;
    bool mStarted;

    // Until Start, the value is startsActive.
    public bool value
    {
        get { return mStarted ? mIsActive : startsActive; }
        set
        {
            if (mStarted)
            {
                Set(value, true);
            }
            else
            {
                startsActive = value;
            }
        }
    }

    void OnEnable()
    {
        list.Add(this);
    }

    void OnDisable()
    {
        list.Remove(this);
    }

    void Start()
    {
        mStarted = true;
        mIsActive = !startsActive;
        Set(startsActive, false);
    }

    // A click flips the toggle; a checked toggle in a group stays checked unless optionCanBeNone.
    void OnClick()
    {
        if (!enabled || UICamera.currentTouchID == -2 || (group != 0 && value && !optionCanBeNone))
        {
            return;
        }
        value = !value;
    }

    // Turning one toggle of a group on turns the others of that group off.
    void Set(bool state, bool notify)
    {
        if (mIsActive == state)
        {
            return;
        }
        mIsActive = state;
        if (state && group != 0)
        {
            foreach (UIToggle other in list.ToArray())
            {
                if (other != this && other.group == group)
                {
                    other.value = false;
                }
            }
        }
        if (notify)
        {
            UIToggle previous = current;
            current = this;
            EventDelegate.Execute(onChange);
            current = previous;
        }
    }
}

public class UISlider : MonoBehaviour
{
    [SerializeField] float mValue = 1f;
    public readonly List<EventDelegate> onChange = new List<EventDelegate>();

    public float value
    {
        get { return mValue; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (v == mValue)
            {
                return;
            }
            mValue = v;
            EventDelegate.Execute(onChange);
        }
    }

    // Dragging across the slider's width moves the value from 0 to 1.
    void OnDrag(Vector2 delta)
    {
        UIWidget widget = GetComponent<UIWidget>();
        if (enabled && widget != null && widget.width > 0)
        {
            value += delta.x / widget.width;
        }
    }
}

public class UIButtonColor : MonoBehaviour
{
    public Color defaultColor = Color.white;
}

public class UIButton : UIButtonColor
{
    // A button is enabled while its collider is.
    public bool isEnabled
    {
        get
        {
            Collider c = GetComponent<Collider>();
            return enabled && c != null && c.enabled;
        }
        set
        {
            Collider c = GetComponent<Collider>();
            if (c != null)
            {
                c.enabled = value;
            }
        }
    }
}
