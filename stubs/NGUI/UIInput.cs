// Stand-in for NGUI (Tasharen): an input field that takes Unity's Input.inputString while it is selected; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
    public enum InputType { Standard, AutoCorrect, Password }

    public static UIInput current;
    public static UIInput selection;
    protected static int mDrawStart;
    protected static string mLastIME = "";

    public UILabel label;
    public InputType inputType = InputType.Standard;
    public int characterLimit;
    public bool selectAllTextOnFocus = true;
    public Color activeTextColor = Color.white;
    public string defaultText = "";
    public readonly List<EventDelegate> onChange = new List<EventDelegate>();
    public readonly List<EventDelegate> onSubmit = new List<EventDelegate>();

    [SerializeField] protected string mValue = "";
    protected bool mDoInit = true;
    protected int mSelectTime = -1;
    protected int mSelectMe = -1;
    protected int mSelectionStart;
    protected int mSelectionEnd;
    protected UITexture mCaret;
    protected float mNextBlink;
    protected float mLastAlpha = 1f;
    protected Color mDefaultColor = Color.white;

    public UITexture caret
    {
        get { return mCaret; }
    }

    // Selecting goes through UICamera's selection, so the previously selected object hears OnSelect(false).
    public bool isSelected
    {
        get { return selection == this; }
        set
        {
            if (value == isSelected)
            {
                return;
            }
            if (UICamera.selectedObject == gameObject)
            {
                if (value)
                {
                    OnSelect(true);
                }
                else
                {
                    UICamera.selectedObject = null;
                }
            }
            else if (value)
            {
                UICamera.selectedObject = gameObject;
            }
            else
            {
                OnSelect(false);
            }
        }
    }

    // Setting a different value puts the caret at its end and runs onChange.
    public string value
    {
        get
        {
            if (mDoInit)
            {
                Init();
            }
            return mValue;
        }
        set
        {
            if (mDoInit)
            {
                Init();
            }
            string text = value ?? "";
            if (text == mValue)
            {
                return;
            }
            mValue = text;
            mSelectionStart = mSelectionEnd = text.Length;
            UpdateLabel();
            ExecuteOnChange();
        }
    }

    // The label's starting text is the default text shown while the field is empty and not selected.
    protected void Init()
    {
        if (label == null)
        {
            return;
        }
        mDoInit = false;
        if (string.IsNullOrEmpty(defaultText))
        {
            defaultText = label.text;
        }
        mDefaultColor = label.color;
    }

    void Start()
    {
        if (mDoInit)
        {
            Init();
        }
        UpdateLabel();
    }

    void OnDisable()
    {
        if (selection == this)
        {
            selection = null;
        }
    }

    void OnSelect(bool selected)
    {
        if (selected)
        {
            if (mDoInit)
            {
                Init();
            }
            selection = this;
            mSelectTime = mSelectMe = Time.frameCount;
        }
        else if (selection == this)
        {
            selection = null;
            if (label != null)
            {
                label.color = mDefaultColor;
            }
        }
        UpdateLabel();
    }

    // Nothing is typed in the frame the field got selected. Characters below space are dropped.
    protected virtual void Update()
    {
        if (!isSelected || mSelectTime == Time.frameCount)
        {
            return;
        }
        if (mDoInit)
        {
            Init();
        }
        if (mSelectMe != -1 && mSelectMe != Time.frameCount)
        {
            mSelectMe = -1;
            mSelectionEnd = mValue.Length;
            mSelectionStart = selectAllTextOnFocus ? 0 : mSelectionEnd;
            if (label != null)
            {
                label.color = activeTextColor;
            }
            UpdateLabel();
        }
        string typed = "";
        foreach (char c in Input.inputString)
        {
            if (c >= ' ')
            {
                typed += c;
            }
        }
        if (typed.Length > 0)
        {
            Insert(typed);
        }
    }

    // Keys are taken outside Update, as NGUI takes them, so a field that overrides Update keeps them:
    // Backspace deletes, Enter submits.
    void LateUpdate()
    {
        if (!isSelected || mSelectTime == Time.frameCount)
        {
            return;
        }
        if (Input.GetKeyDown(KeyCode.Backspace))
        {
            DoBackspace();
        }
        if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
        {
            Submit();
        }
    }

    // Replaces the selected text, keeping within characterLimit, and leaves the caret after the insert.
    protected virtual void Insert(string text)
    {
        string old = mValue ?? "";
        int start = Mathf.Clamp(Mathf.Min(mSelectionStart, mSelectionEnd), 0, old.Length);
        int end = Mathf.Clamp(Mathf.Max(mSelectionStart, mSelectionEnd), 0, old.Length);
        if (characterLimit > 0)
        {
            text = text.Substring(0, Mathf.Clamp(characterLimit - (old.Length - (end - start)), 0, text.Length));
        }
        mValue = old.Substring(0, start) + text + old.Substring(end);
        mSelectionStart = mSelectionEnd = start + text.Length;
        UpdateLabel();
        if (mValue != old)
        {
            ExecuteOnChange();
        }
    }

    // Deletes the selection, or the character before the caret.
    protected virtual void DoBackspace()
    {
        if (mSelectionStart == mSelectionEnd)
        {
            mSelectionEnd = Mathf.Clamp(mSelectionEnd, 0, mValue.Length);
            mSelectionStart = Mathf.Max(mSelectionEnd - 1, 0);
        }
        Insert("");
    }

    // Shows the value (stars for a password), or the default text when empty and not selected. A
    // selected field gets a caret under its label.
    public void UpdateLabel()
    {
        if (label == null)
        {
            return;
        }
        if (mDoInit)
        {
            Init();
        }
        bool selected = isSelected;
        if (string.IsNullOrEmpty(mValue) && !selected)
        {
            label.text = defaultText;
        }
        else
        {
            label.text = inputType == InputType.Password ? new string('*', mValue.Length) : mValue;
        }
        mLastAlpha = label.finalAlpha;
        if (selected && mCaret == null)
        {
            GameObject go = new GameObject("Input Caret");
            go.transform.SetParent(label.transform, false);
            mCaret = go.AddComponent<UITexture>();
            mCaret.width = 2;
            mCaret.height = label.fontSize;
            mCaret.depth = label.depth + 1;
        }
        if (mCaret != null)
        {
            mCaret.enabled = selected;
        }
    }

    protected void ExecuteOnChange()
    {
        UIInput previous = current;
        current = this;
        EventDelegate.Execute(onChange);
        current = previous;
    }

    public void Submit()
    {
        UIInput previous = current;
        current = this;
        EventDelegate.Execute(onSubmit);
        current = previous;
    }
}
