/*
 * Drives one paving-type tile. Assigning Pave shows a placeholder thumbnail, asks for the real
 * image asynchronously, and writes the wrapped name label. Value swaps the border between the
 * active and inactive colours. Clicking an unselected tile that has a listener selects it and
 * reports it through OnMouseClick; the owning window clears the tile selected before it.
 */
using UnityEngine;

using com.sytelor;

public class PaveToggle : MonoBehaviour
{
    [SerializeField]
    private Color                          _activeColor;
    [SerializeField]
    private Color                          _inActiveColor;
        
    private bool                           _value            = false;
    private PavingTypeItemModel            _pave             = null;
    private UITexture                      _paveTexture      = null;
    private UILabel                        _nameLabel        = null;
    private UISprite                       _border           = null;

    public bool                            Value             { get { return _value; }      set { _value = value; SwitchToggle(_value); } }
    public PavingTypeItemModel             Pave              { get { return _pave; }       set { _pave = value; SetPave(_pave); } }
    public delegate void onMouseClick(PaveToggle eventObj);
    public onMouseClick OnMouseClick;

    /// <summary>
    /// The texture, label and border are found here, so Pave and Value can only be set after Awake
    /// has run.
    /// </summary>
    void Awake()
    {
        _paveTexture     = GetComponent<UITexture>();
        _nameLabel       = GameUtility.FindChild(transform, "PaveMethod_Name").GetComponent<UILabel>();
        _border          = GameUtility.FindChild(transform, "Border_Sprite").GetComponent<UISprite>();
    }

    void SetPave(PavingTypeItemModel pave)
    {
        // The shared placeholder stays until the thumbnail callback arrives. A null texture
        // replaces it with black instead of leaving the placeholder showing.
        _paveTexture.mainTexture = Global.Thumbnail;
        pave.GetThumbnail((tex)=>{
            if (tex == null)
            {
                _paveTexture.mainTexture = Texture2D.blackTexture;
                return;
            }
            // A loaded thumbnail goes to GameUtility.AdjustImageSize with the size 146 and the
            // tile's UITexture.
            GameUtility.AdjustImageSize(146, tex, _paveTexture);
        });
        _nameLabel.text = pave.name;
        GameUtility.LabelWarp(_nameLabel, _nameLabel.text);
    }

    void OnClick()
    {
        // Right clicks (NGUI touch ID -2) are ignored. An already selected tile, or one with no
        // listener, does not react.
        if (UICamera.currentTouchID == -2) return;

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

    void SwitchToggle(bool v)
    {
        if (v)
        {
            // Selection is shown only by the border colour; the texture and label stay as they
            // are.
            _border.color    = _activeColor;
        }
        else
        {
            _border.color    = _inActiveColor;
        }
    }
}
