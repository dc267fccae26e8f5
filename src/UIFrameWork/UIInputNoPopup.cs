/*
 * Text input that handles typing itself each frame instead of using a popup keyboard. Update reads
 * Unity's Input.inputString and IME composition string directly and feeds them through the base
 * UIInput's insert, selection and label-refresh members. InsertSign and DoBack let other code push
 * text or a backspace into the field, and each is followed by a label refresh.
 */
using System;
using UnityEngine;

namespace UIFrameWork
{
    public class UIInputNoPopup : UIInput
    {
        private int _Index = 0;
        public int Index
        {
            get
            {
                return this._Index;
            }
            set
            {
                this._Index = value;
            }
        }
        /// <summary>
        /// Runs base Insert and then UpdateLabel, so the inserted text shows without waiting for
        /// the next Update.
        /// </summary>
        public void InsertSign(string text)
        {
            base.Insert(text);
            this.UpdateLabel();
        }
        public void DoBack()
        {
            base.DoBackspace();
            this.UpdateLabel();
        }
        protected override void Update()
        {
            // Nothing runs unless the field is selected, and nothing runs in the same frame it
            // became selected.
            if (!base.isSelected || base.mSelectTime == Time.frameCount)
            {
                return;
            }
            if (base.mDoInit)
            {
                base.Init();
            }
            // On the first later frame after a pending select, the caret moves to the end of the
            // value, or all text is selected when selectAllTextOnFocus is set. The IME position is
            // taken from the label's first world corner, converted to a screen point, with y
            // flipped to Screen.height minus y.
            if (base.mSelectMe != -1 && base.mSelectMe != Time.frameCount)
            {
                base.mSelectMe = -1;
                base.mSelectionEnd = ((!string.IsNullOrEmpty(base.mValue)) ? base.mValue.Length : 0);
                UIInput.mDrawStart = 0;
                base.mSelectionStart = ((!base.selectAllTextOnFocus) ? base.mSelectionEnd : 0);
                base.label.color = base.activeTextColor;
                Vector2 pos = (UICamera.current != null && UICamera.current.cachedCamera != null) ? UICamera.current.cachedCamera.WorldToScreenPoint(base.label.worldCorners[0]) : base.label.worldCorners[0];
                pos.y = Screen.height - pos.y;
                Input.imeCompositionMode = IMECompositionMode.On;
                Input.compositionCursorPos = pos;
                this.UpdateLabel();
                // When nothing was typed this frame, the frame ends after this focus setup.
                if (string.IsNullOrEmpty(Input.inputString))
                {
                    return;
                }
            }
            string text = Input.compositionString;
            if (string.IsNullOrEmpty(text) && !string.IsNullOrEmpty(Input.inputString))
            {
                string inputString = Input.inputString;
                for (int i = 0; i < inputString.Length; i++)
                {
                    char c = inputString[i];
                    // Only printable characters are inserted: anything below a space (control
                    // characters such as backspace, tab or newline) and the four listed code
                    // points are dropped.
                    if (c >= ' ' && c != '\uF700' && c != '\uF701' && c != '\uF702' && c != '\uF703')
                    {
                        this.Insert(c.ToString());
                    }
                }
            }
            if (UIInput.mLastIME != text)
            {
                // When the composition text changes, the selection end spans the value plus the
                // pending composition. For example, value "ab" with composition "xy" gives 2 + 2 =
                // 4. With no composition, the selection collapses to its start. After that the
                // label is redrawn and change listeners run.
                base.mSelectionEnd = ((!string.IsNullOrEmpty(text)) ? (base.mValue.Length + text.Length) : base.mSelectionStart);
                UIInput.mLastIME = text;
                this.UpdateLabel();
                base.ExecuteOnChange();
            }
            if (base.mCaret != null && base.mNextBlink < RealTime.time)
            {
                // The caret's visibility flips every 0.5 seconds of real time.
                base.mNextBlink = RealTime.time + 0.5f;
                base.mCaret.enabled = !base.mCaret.enabled;
            }
            // Redraws whenever the label's final alpha differs from the stored mLastAlpha.
            if (base.isSelected && base.mLastAlpha != base.label.finalAlpha)
            {
                this.UpdateLabel();
            }
        }
    }
}
