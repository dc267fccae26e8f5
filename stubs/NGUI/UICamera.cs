// Stand-in for NGUI (Tasharen): UICamera dispatches the player's clicks, drags and scrolls as NGUI's messages.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public class MouseOrTouch
    {
        public Vector2 delta;
        public Vector2 totalDelta;
        public GameObject current;
        public GameObject pressed;
        public GameObject dragged;
        public GameObject last;
    }

    static readonly List<UICamera> list = new List<UICamera>();
    static GameObject mSelected;

    // -1 is the left mouse button, the only one the player uses.
    public static int currentTouchID = -1;
    public static MouseOrTouch currentTouch;
    public static GameObject hoveredObject;

    public static UICamera current
    {
        get { return list.Count > 0 ? list[0] : null; }
    }

    public static Camera currentCamera
    {
        get { return current != null ? current.cachedCamera : null; }
    }

    public static Camera mainCamera
    {
        get { return currentCamera; }
    }

    public Camera cachedCamera
    {
        get { return GetComponent<Camera>(); }
    }

    // Changing the selection sends OnSelect(false) to the old object and OnSelect(true) to the new one.
    public static GameObject selectedObject
    {
        get { return mSelected; }
        set
        {
            if (mSelected == value)
            {
                return;
            }
            GameObject old = mSelected;
            mSelected = value;
            Notify(old, "OnSelect", false);
            Notify(value, "OnSelect", true);
        }
    }

    void Awake()
    {
        list.Add(this);
    }

    void OnDestroy()
    {
        list.Remove(this);
    }

    public static void Notify(GameObject go, string funcName, object obj)
    {
        if (go != null && go.activeInHierarchy)
        {
            go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
        }
    }

    // The pointer is over the UI only while the player presses a UI object and has not dragged it
    // off the UI; the player's other input goes to the 3D scene.
    public static bool Raycast(Vector3 inPos)
    {
        return currentTouch != null && currentTouch.current != null;
    }

    public static void Click(GameObject go)
    {
        MouseOrTouch touch = Press(go);
        if (touch == null)
        {
            return;
        }
        Notify(touch.pressed, "OnPress", false);
        Notify(touch.pressed, "OnClick", null);
        currentTouch = null;
    }

    // One drag by delta: OnDragStart, OnDrag and OnDragEnd go to the touch's dragged object, which a
    // handler may change. A drag offUI moves the pointer off the UI: no UI object is under it after
    // OnDragStart.
    public static void Drag(GameObject go, Vector2 delta, bool offUI = false, System.Action held = null)
    {
        MouseOrTouch touch = Press(go);
        if (touch == null)
        {
            return;
        }
        touch.delta = delta;
        touch.totalDelta = delta;
        Notify(touch.dragged, "OnDragStart", null);
        if (offUI)
        {
            touch.current = hoveredObject = null;
        }
        currentTouch = touch;
        Notify(touch.dragged, "OnDrag", delta);
        // held runs the frames that the item is held there before its release, as a real drag lasts.
        if (held != null)
        {
            held();
        }
        currentTouch = touch;
        Notify(touch.dragged, "OnDragEnd", null);
        currentTouch = touch;
        Notify(touch.pressed, "OnPress", false);
        currentTouch = null;
    }

    public static void Scroll(GameObject go, float delta)
    {
        if (Hits(go))
        {
            hoveredObject = go;
            Notify(go, "OnScroll", delta);
        }
    }

    // Only an active object with an enabled collider can be hit.
    static bool Hits(GameObject go)
    {
        if (go == null || !go.activeInHierarchy)
        {
            return false;
        }
        Collider c = go.GetComponent<Collider>();
        return c != null && c.enabled;
    }

    // Presses go with the left mouse button and selects it.
    static MouseOrTouch Press(GameObject go)
    {
        if (!Hits(go))
        {
            return null;
        }
        MouseOrTouch touch = new MouseOrTouch();
        touch.current = touch.pressed = touch.dragged = touch.last = go;
        currentTouchID = -1;
        currentTouch = touch;
        hoveredObject = go;
        Notify(go, "OnPress", true);
        selectedObject = go;
        currentTouch = touch;
        return touch;
    }
}
