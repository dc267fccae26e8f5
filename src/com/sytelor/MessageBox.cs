using System;
using UIFrameWork;
using UnityEngine;

namespace com.sytelor
{
    /// <summary>
    /// 弹窗模型: the component of each popup prefab (Resources/Popups/, one per PopupsType). A
    /// popup holds only the parts its type shows, so a part that is not bound is skipped.
    /// </summary>
    public class MessageBox : MonoBehaviour
    {
        [SerializeField] private UILabel _titleLabel;
        [SerializeField] private UILabel _contentLabel;
        [SerializeField] private WindowWidget _yesButton;
        [SerializeField] private WindowWidget _noButton;
        [SerializeField] private UISlider _slider;
        [SerializeField] private UISprite _background;

        /// <summary>
        /// Raised by the yes button.
        /// </summary>
        public Action SureEvent;

        /// <summary>
        /// Raised by the no button.
        /// </summary>
        public Action CancelEvent;

        public string Title
        {
            set { if (_titleLabel != null) _titleLabel.text = value; }
        }

        public string Content
        {
            set { if (_contentLabel != null) _contentLabel.text = value; }
        }

        public NGUIText.Alignment ContentAlignment
        {
            set { if (_contentLabel != null) _contentLabel.alignment = value; }
        }

        public string Button_Yes
        {
            set { if (_yesButton != null) _yesButton.GetComponentInChildren<UILabel>().text = value; }
        }

        public string Button_No
        {
            set { if (_noButton != null) _noButton.GetComponentInChildren<UILabel>().text = value; }
        }

        public float SliderValue
        {
            set { if (_slider != null) _slider.value = value; }
        }

        public int _SetBackgroundWidth
        {
            set { _background.width = value; }
        }

        void Awake()
        {
            if (_yesButton != null)
            {
                _yesButton.OnMouseClick = (widget) => { if (SureEvent != null) SureEvent(); };
            }
            if (_noButton != null)
            {
                _noButton.OnMouseClick = (widget) => { if (CancelEvent != null) CancelEvent(); };
            }
        }
    }
}
