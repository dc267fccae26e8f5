using System.Linq;
using UnityEngine;

namespace UIFrameWork
{
    /// <summary>
    /// Base of every window. Awake sets the window id first, then initialises the window, where
    /// subclasses set Type and their Instance.
    /// </summary>
    public abstract class BaseWindow : MonoBehaviour
    {
        public WindowID ID { get; set; }

        public WindowType Type { get; set; }

        protected virtual void SetWindowID()
        {
        }

        protected virtual void InitWindowOnAwake()
        {
        }

        protected virtual void Awake()
        {
            SetWindowID();
            InitWindowOnAwake();
        }

        /// <summary>
        /// The WindowWidget on the descendant of that name, inactive ones included, or null.
        /// </summary>
        protected WindowWidget GetWidget(string name)
        {
            return GetComponentsInChildren<WindowWidget>(true).FirstOrDefault(w => w.name == name);
        }
    }
}
