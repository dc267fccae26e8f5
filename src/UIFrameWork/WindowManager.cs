/*
 * Keeps one BaseWindow per WindowID. CreatWindow either reactivates a stored window or
 * instantiates its Resources prefab under the root that GetRoot picks for its Type. HideWindow
 * only deactivates the window, so the instance is kept for the next CreatWindow. CloseWindow
 * forgets the entry and destroys the object, so the next CreatWindow loads the prefab afresh. The
 * callbacks run even when no window was found.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UIFrameWork
{
    /// <summary>
    /// Creates, hides and closes windows by id. A window hangs under the root that its Type names.
    /// </summary>
    public class WindowManager : Singleton<WindowManager>
    {
        /// <summary>
        /// A window destroyed elsewhere remains as an entry that compares equal to null under
        /// Unity's ==, hence the window != null checks after each lookup.
        /// </summary>
        private Dictionary<WindowID, BaseWindow> _allWindows = new Dictionary<WindowID, BaseWindow>();

        /// <summary>
        /// Loads and instantiates the window at once, or shows it again when it exists but is hidden.
        /// </summary>
        public void CreatWindow(WindowID id)
        {
            BaseWindow window;
            if (_allWindows.TryGetValue(id, out window) && window != null)
            {
                window.gameObject.SetActive(true);
                return;
            }
            // The enum's int value indexes windowPath, so both must list the windows in the same
            // order.
            GameObject prefab = Resources.Load<GameObject>(WindowResourceDefine.WindowDir + WindowResourceDefine.windowPath[(int)id]);
            GameObject go = Instantiate(prefab);
            go.name = prefab.name;
            window = go.GetComponent<BaseWindow>();
            // With worldPositionStays false the prefab keeps its local values; the next two lines
            // reset them to the root's origin at unit scale.
            go.transform.SetParent(GetRoot(window.Type), false);
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            _allWindows[id] = window;
        }

        public void HideWindow(WindowID id, Action onHidden)
        {
            BaseWindow window;
            if (_allWindows.TryGetValue(id, out window) && window != null)
            {
                window.gameObject.SetActive(false);
            }
            if (onHidden != null)
            {
                onHidden();
            }
        }

        public void CloseWindow(WindowID id, Action onClosed = null)
        {
            BaseWindow window;
            if (_allWindows.TryGetValue(id, out window))
            {
                _allWindows.Remove(id);
                if (window != null)
                {
                    Destroy(window.gameObject);
                }
            }
            if (onClosed != null)
            {
                onClosed();
            }
        }

        public void CloseWindow(WindowID id, float delay)
        {
            BaseWindow window;
            if (_allWindows.TryGetValue(id, out window))
            {
                _allWindows.Remove(id);
                if (window != null)
                {
                    // The entry goes at once but the object only after delay seconds, so a
                    // CreatWindow for this id in the meantime builds a new instance.
                    Destroy(window.gameObject, delay);
                }
            }
        }

        private Transform GetRoot(WindowType type)
        {
            switch (type)
            {
                case WindowType.Fixed:
                    return Global.FixedWindowRoot;
                case WindowType.PopUp:
                    return Global.PopUpWindowRoot;
                default:
                    return Global.NormalWindowRoot;
            }
        }
    }
}
