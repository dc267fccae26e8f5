/*
 * Drives one paving-category button in an NGUI list. Assigning Category writes the category name
 * to the label. Value recolours the label and popup sprite and mirrors the sprite sideways. A
 * click on an unselected toggle that has a listener selects it and passes itself to OnMouseClick.
 * Deselection only happens from outside, through Value.
 */
using UnityEngine;

using com.sytelor;

public class PaveCategoriesToggle : MonoBehaviour
{
    [SerializeField]
    private Color32                       _activeColor;
    [SerializeField]
    private Color32                       _inactiveColor;
    
    private PavingCategoryItemModel       _category = null;
    private bool                          _value                   = false;
    private UILabel                       _nameLabel               = null;
    private UISprite                      _popupSprite             = null;

    /// <summary>
    /// The setter writes the name at once, so Awake must already have found the label.
    /// </summary>
    public PavingCategoryItemModel        Category            { get { return _category; }          set { _category = value; SetToggle(); } }
    public bool                           Value                    { get { return _value; }             set { _value = value; SwitchToggle(_value); } }

    public delegate void onMouseClick(PaveCategoriesToggle eventObj);
    public onMouseClick OnMouseClick;

    void Awake()
    {
        InitWidgets();
    }

    void InitWidgets()
    {
        _nameLabel                               = GetComponent<UILabel>();
        _popupSprite                             = GameUtility.FindChild(transform, "Popup_Sprite").GetComponent<UISprite>();
    }

    void OnClick()
    {
        // NGUI uses touch ID -2 for the right mouse button, so right clicks are ignored.
        if (UICamera.currentTouchID == -2) return;

        // Clicking a toggle that is already selected does nothing. Without a listener nothing
        // changes either, so the owning window decides which toggle stays selected.
        if (!_value)
        {
            if (OnMouseClick != null)
            {
                SwitchToggle(true);
                _value = true;
                OnMouseClick(this);
            }
        }
    }

    void SetToggle()
    {
        _nameLabel.text                          = _category.name;
    }

    void SwitchToggle(bool v)
    {
        if (v)
        {
            _nameLabel.color                     = _activeColor;
            _popupSprite.color                   = _activeColor;
            // An x scale of 1 shows the popup sprite as drawn. The inactive branch uses -1 to
            // mirror it.
            _popupSprite.transform.localScale    = new Vector3(1, 1, 1);
        }
        else
        {
            _nameLabel.color = _inactiveColor;
            _popupSprite.color = _inactiveColor;
            _popupSprite.transform.localScale    = new Vector3(-1, 1, 1);
        }
    }

}
