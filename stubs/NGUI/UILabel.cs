// Stand-in for NGUI (Tasharen): a label keeps its text and measures it roughly; nothing is drawn.
using UnityEngine;

public static class NGUIText
{
    public enum Alignment { Automatic, Left, Center, Right, Justified }
}

public class UILabel : UIWidget
{
    public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }

    public int fontSize = 16;
    public Overflow overflowMethod = Overflow.ShrinkContent;
    public NGUIText.Alignment alignment = NGUIText.Alignment.Automatic;
    [SerializeField] string mText = "";

    // A label that resizes to its text takes the printed size.
    public string text
    {
        get { return mText; }
        set
        {
            mText = value ?? "";
            if (overflowMethod == Overflow.ResizeFreely)
            {
                Vector2 size = printedSize;
                mWidth = Mathf.CeilToInt(size.x);
                mHeight = Mathf.CeilToInt(size.y);
            }
            else if (overflowMethod == Overflow.ResizeHeight)
            {
                mHeight = Mathf.CeilToInt(printedSize.y);
            }
        }
    }

    // Approximate: a CJK character is fontSize wide, any other half of it; lines wrap at the width
    // unless the label resizes freely, and each line is fontSize high.
    public Vector2 printedSize
    {
        get
        {
            float maxWidth = overflowMethod == Overflow.ResizeFreely ? float.MaxValue : mWidth;
            float widest = 0f;
            float line = 0f;
            int lines = 1;
            foreach (char c in mText)
            {
                if (c == '\n')
                {
                    lines++;
                    line = 0f;
                    continue;
                }
                float w = c >= '\u2E80' ? fontSize : fontSize * 0.5f;
                if (line > 0f && line + w > maxWidth)
                {
                    lines++;
                    line = 0f;
                }
                line += w;
                widest = Mathf.Max(widest, line);
            }
            return new Vector2(widest, lines * fontSize);
        }
    }
}
