/*
 * MonoBehaviour that turns NGUI's per-object event messages (hover, press, select, click,
 * double-click, drag, drop) into public delegate fields, so window code can attach handlers to a
 * widget instead of writing its own. Each private handler forwards to its delegate only when one
 * is set, and passes this widget as the sender. Clicks are also throttled by Throughtime.
 */
using System;
using UnityEngine;

namespace UIFrameWork
{
    public class WindowWidget : MonoBehaviour
    {
        public delegate void onMouseClick(WindowWidget eventObj);
        public delegate void onMouseDoubleClick(WindowWidget eventObj);
        public delegate void onMouseDrag(WindowWidget eventObj, Vector2 delta);
        public delegate void onMouseDrop(WindowWidget eventObj, GameObject dropObject);
        public delegate void onMouseHover(WindowWidget eventObj, bool isOver);
        public delegate void onMousePress(WindowWidget eventObj, bool isDown);
        public delegate void onMouseSelect(WindowWidget eventObj, bool selected);

        /// <summary>
        /// Minimum number of seconds between two accepted clicks. A value of 0 or less lets every
        /// click through.
        /// </summary>
        public float Throughtime = 0.5f;

        /// <summary>
        /// Time of the last accepted click. It starts at DateTime's default value, so the first
        /// click always passes the throttle.
        /// </summary>
        private DateTime OnClickTime;

        public WindowWidget.onMouseHover OnMouseHover;

        public WindowWidget.onMousePress OnMousePress;

        public WindowWidget.onMouseSelect OnMouseSelect;

        /// <summary>
        /// A plain delegate field: assigning with = replaces any earlier handler, while += adds
        /// another.
        /// </summary>
        public WindowWidget.onMouseClick OnMouseClick;

        public WindowWidget.onMouseDoubleClick OnMouseDoubleClick;

        public WindowWidget.onMouseDrag OnMouseDrag;

        public WindowWidget.onMouseDrop OnMouseDrop;

        /// <summary>
        /// NGUI's UICamera delivers these events by sending messages by method name. Renaming these
        /// private methods or changing their parameters stops the events from arriving.
        /// </summary>
        private void OnHover(bool isOver)
        {
            if (this.OnMouseHover != null)
            {
                this.OnMouseHover(this, isOver);
            }
        }
        private void OnPress(bool isDown)
        {
            if (this.OnMousePress != null)
            {
                this.OnMousePress(this, isDown);
            }
        }
        private void OnSelect(bool selected)
        {
            if (this.OnMouseSelect != null)
            {
                this.OnMouseSelect(this, selected);
            }
        }
        private void OnClick()
        {
            // Clicks reported with touch ID -2 are ignored entirely and do not reset the throttle.
            if (UICamera.currentTouchID == -2)
            {
                return;
            }
            // With the default 0.5, a click 0.3 seconds after the last accepted one is dropped,
            // while a click 0.6 seconds after passes. A dropped click does not move OnClickTime.
            if (this.Throughtime > (float)(DateTime.UtcNow - this.OnClickTime).TotalSeconds)
            {
                return;
            }
            this.OnClickTime = DateTime.UtcNow;
            if (this.OnMouseClick != null)
            {
                this.OnMouseClick(this);
            }
        }
        private void OnDoubleClick()
        {
            if (this.OnMouseDoubleClick != null)
            {
                this.OnMouseDoubleClick(this);
            }
        }
        private void OnDrag(Vector2 delta)
        {
            if (this.OnMouseDrag != null)
            {
                this.OnMouseDrag(this, delta);
            }
        }
        private void OnDrop(GameObject dropObject)
        {
            if (this.OnMouseDrop != null)
            {
                this.OnMouseDrop(this, dropObject);
            }
        }

    }
}
