// Stand-in for NGUI (Tasharen): widgets keep their values and sizes; nothing is drawn.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public abstract float alpha { get; set; }

    // The alpha times the alpha of the nearest UIRect above this one, and so on up the tree.
    public float finalAlpha
    {
        get
        {
            for (Transform t = transform.parent; t != null; t = t.parent)
            {
                UIRect parent = t.GetComponent<UIRect>();
                if (parent != null)
                {
                    return parent.finalAlpha * alpha;
                }
            }
            return alpha;
        }
    }
}

public class UIWidget : UIRect
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }
    public enum AspectRatioSource { Free, BasedOnWidth, BasedOnHeight }

    public Color color = Color.white;
    public int depth;
    public Pivot pivot = Pivot.Center;
    public float aspectRatio = 1f;
    [SerializeField] protected AspectRatioSource mKeepAspectRatio = AspectRatioSource.Free;
    [SerializeField] protected int mWidth = 100;
    [SerializeField] protected int mHeight = 100;

    public override float alpha
    {
        get { return color.a; }
        set { color.a = value; }
    }

    // Turning the lock on takes the current proportions as the ratio to keep.
    public AspectRatioSource keepAspectRatio
    {
        get { return mKeepAspectRatio; }
        set
        {
            mKeepAspectRatio = value;
            if (value != AspectRatioSource.Free && mHeight > 0)
            {
                aspectRatio = (float)mWidth / mHeight;
            }
        }
    }

    // With BasedOnWidth the height follows the width; with BasedOnHeight the width follows the height.
    public int width
    {
        get { return mWidth; }
        set
        {
            mWidth = mKeepAspectRatio == AspectRatioSource.BasedOnHeight ? Mathf.RoundToInt(mHeight * aspectRatio) : value;
            if (mKeepAspectRatio == AspectRatioSource.BasedOnWidth)
            {
                mHeight = Mathf.RoundToInt(mWidth / aspectRatio);
            }
        }
    }

    public int height
    {
        get { return mHeight; }
        set
        {
            mHeight = mKeepAspectRatio == AspectRatioSource.BasedOnWidth ? Mathf.RoundToInt(mWidth / aspectRatio) : value;
            if (mKeepAspectRatio == AspectRatioSource.BasedOnHeight)
            {
                mWidth = Mathf.RoundToInt(mHeight * aspectRatio);
            }
        }
    }

    // Bottom-left, top-left, top-right, bottom-right, placed by the pivot around the transform.
    public Vector3[] worldCorners
    {
        get
        {
            int p = (int)pivot;
            float x0 = -(p % 3) * 0.5f * mWidth;
            float y0 = -(2 - p / 3) * 0.5f * mHeight;
            float x1 = x0 + mWidth;
            float y1 = y0 + mHeight;
            Transform t = transform;
            return new Vector3[]
            {
                t.TransformPoint(new Vector3(x0, y0, 0f)),
                t.TransformPoint(new Vector3(x0, y1, 0f)),
                t.TransformPoint(new Vector3(x1, y1, 0f)),
                t.TransformPoint(new Vector3(x1, y0, 0f)),
            };
        }
    }

    public virtual void MakePixelPerfect()
    {
    }
}

public class UISprite : UIWidget
{
    public string spriteName;
    public float fillAmount = 1f;
}

public class UITexture : UIWidget
{
    public Texture mainTexture;
    public Material material;
    public Shader shader;

    // Takes the texture's own size.
    public override void MakePixelPerfect()
    {
        if (mainTexture != null)
        {
            width = mainTexture.width;
            height = mainTexture.height;
        }
    }
}
