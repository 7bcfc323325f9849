// Replaces NGUI (the Unity UI plug-in): widgets (sprites, labels) and panels, keeping their text, sprite, colour, size and depth; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    Transform mAnchorTarget;

    public abstract float alpha { get; set; }

    public abstract Vector3[] worldCorners { get; }

    public void SetAnchor(GameObject go)
    {
        SetAnchor(go != null ? go.transform : null);
    }

    // Anchors every side to the target: the rect then covers the target's widget or panel (or sits on the target's position).
    public void SetAnchor(Transform t)
    {
        mAnchorTarget = t;
        ResetAndUpdateAnchors();
    }

    public void ResetAndUpdateAnchors()
    {
        UpdateAnchors();
    }

    /// <summary>
    /// Anchors are applied only when this is called, through SetAnchor or ResetAndUpdateAnchors. An
    /// NGUI rect also reapplies them from its own update loop, every frame by default.
    /// </summary>
    public void UpdateAnchors()
    {
        if (mAnchorTarget != null)
        {
            OnAnchor(mAnchorTarget);
        }
    }

    protected virtual void OnAnchor(Transform target)
    {
    }
}

public class UIWidget : UIRect
{
    public enum Pivot
    {
        TopLeft,
        Top,
        TopRight,
        Left,
        Center,
        Right,
        BottomLeft,
        Bottom,
        BottomRight
    }

    public enum AspectRatioSource
    {
        Free,
        BasedOnWidth,
        BasedOnHeight
    }

    public AspectRatioSource keepAspectRatio = AspectRatioSource.Free;
    public float aspectRatio = 1f;

    protected Color mColor = Color.white;
    protected Pivot mPivot = Pivot.Center;
    protected int mWidth = 100;
    protected int mHeight = 100;
    protected int mDepth = 0;
    protected Vector4 mDrawRegion = new Vector4(0f, 0f, 1f, 1f);

    public Color color
    {
        get { return mColor; }
        set { mColor = value; }
    }

    public override float alpha
    {
        get { return mColor.a; }
        set { mColor.a = value; }
    }

    public Pivot pivot
    {
        get { return mPivot; }
        set { mPivot = value; }
    }

    public Vector2 pivotOffset
    {
        get { return NGUIMath.GetPivotOffset(mPivot); }
    }

    public virtual int minWidth
    {
        get { return 2; }
    }

    public virtual int minHeight
    {
        get { return 2; }
    }

    public int width
    {
        get { return mWidth; }
        set
        {
            value = Math.Max(value, minWidth);
            if (mWidth != value && keepAspectRatio != AspectRatioSource.BasedOnHeight)
            {
                SetDimensions(value, mHeight);
            }
        }
    }

    public int height
    {
        get { return mHeight; }
        set
        {
            value = Math.Max(value, minHeight);
            if (mHeight != value && keepAspectRatio != AspectRatioSource.BasedOnWidth)
            {
                SetDimensions(mWidth, value);
            }
        }
    }

    public int depth
    {
        get { return mDepth; }
        set { mDepth = value; }
    }

    public Vector4 drawRegion
    {
        get { return mDrawRegion; }
        set { mDrawRegion = value; }
    }

    public Vector2 localSize
    {
        get { return new Vector2(mWidth, mHeight); }
    }

    // The corners in the widget's own space, bottom-left first, clockwise.
    public Vector3[] localCorners
    {
        get
        {
            Vector2 offset = pivotOffset;
            float x0 = -offset.x * mWidth;
            float y0 = -offset.y * mHeight;
            float x1 = x0 + mWidth;
            float y1 = y0 + mHeight;
            return new[] { new Vector3(x0, y0, 0f), new Vector3(x0, y1, 0f), new Vector3(x1, y1, 0f), new Vector3(x1, y0, 0f) };
        }
    }

    public override Vector3[] worldCorners
    {
        get
        {
            Vector3[] corners = localCorners;
            for (int i = 0; i < corners.Length; i++)
            {
                corners[i] = transform.TransformPoint(corners[i]);
            }
            return corners;
        }
    }

    /// <summary>
    /// Only the size is stored here, plus the aspect ratio when it is free. NGUI's SetDimensions
    /// also marks the widget for redraw and, with autoResizeBoxCollider set, resizes its box
    /// collider.
    /// </summary>
    public void SetDimensions(int w, int h)
    {
        mWidth = w;
        mHeight = h;
        if (keepAspectRatio == AspectRatioSource.BasedOnWidth)
        {
            mHeight = Mathf.RoundToInt(mWidth / aspectRatio);
        }
        else if (keepAspectRatio == AspectRatioSource.BasedOnHeight)
        {
            mWidth = Mathf.RoundToInt(mHeight * aspectRatio);
        }
        else
        {
            aspectRatio = mWidth / (float)mHeight;
        }
    }

    // Places and sizes the widget so that it covers the rectangle given in its parent's space.
    public void SetRect(float x, float y, float width, float height)
    {
        Vector2 po = pivotOffset;
        float fx = Mathf.Lerp(x, x + width, po.x);
        float fy = Mathf.Lerp(y, y + height, po.y);
        int finalWidth = Mathf.FloorToInt(width + 0.5f);
        int finalHeight = Mathf.FloorToInt(height + 0.5f);
        if (po.x == 0.5f)
        {
            finalWidth = (finalWidth >> 1) << 1;
        }
        if (po.y == 0.5f)
        {
            finalHeight = (finalHeight >> 1) << 1;
        }
        Vector3 pos = transform.localPosition;
        pos.x = Mathf.Floor(fx + 0.5f);
        pos.y = Mathf.Floor(fy + 0.5f);
        transform.localPosition = pos;
        SetDimensions(Math.Max(finalWidth, minWidth), Math.Max(finalHeight, minHeight));
    }

    /// <summary>
    /// NGUI's UIWidget also resets localScale here to the signs of its x and y scale, with z set to
    /// 1. This stub only rounds the position.
    /// </summary>
    public virtual void MakePixelPerfect()
    {
        Vector3 pos = transform.localPosition;
        transform.localPosition = new Vector3(Mathf.Round(pos.x), Mathf.Round(pos.y), Mathf.Round(pos.z));
    }

    // Fits a box collider on the object, if there is one, to the widget (nothing collides here).
    public void ResizeCollider()
    {
    }

    protected override void OnAnchor(Transform target)
    {
        UIRect rect = target.GetComponent<UIRect>();
        Transform parent = transform.parent;
        if (rect == null)
        {
            Vector3 point = parent != null ? parent.InverseTransformPoint(target.position) : target.position;
            transform.localPosition = new Vector3(point.x, point.y, transform.localPosition.z);
            return;
        }
        Vector3[] corners = rect.worldCorners;
        Vector3 min = parent != null ? parent.InverseTransformPoint(corners[0]) : corners[0];
        Vector3 max = parent != null ? parent.InverseTransformPoint(corners[2]) : corners[2];
        SetRect(min.x, min.y, max.x - min.x, max.y - min.y);
    }
}

public class UIBasicSprite : UIWidget
{
    public enum Type
    {
        Simple,
        Sliced,
        Tiled,
        Filled,
        Advanced
    }

    public enum FillDirection
    {
        Horizontal,
        Vertical,
        Radial90,
        Radial180,
        Radial360
    }

    public enum Flip
    {
        Nothing,
        Horizontally,
        Vertically,
        Both
    }

    protected Type mType = Type.Simple;
    protected FillDirection mFillDirection = FillDirection.Radial360;
    protected float mFillAmount = 1f;
    protected bool mInvert = false;
    protected Flip mFlip = Flip.Nothing;

    public virtual Type type
    {
        get { return mType; }
        set { mType = value; }
    }

    public FillDirection fillDirection
    {
        get { return mFillDirection; }
        set { mFillDirection = value; }
    }

    public float fillAmount
    {
        get { return mFillAmount; }
        set { mFillAmount = Mathf.Clamp01(value); }
    }

    public bool invert
    {
        get { return mInvert; }
        set { mInvert = value; }
    }

    public Flip flip
    {
        get { return mFlip; }
        set { mFlip = value; }
    }
}

public class UISprite : UIBasicSprite
{
    UIAtlas mAtlas;
    string mSpriteName;

    public UIAtlas atlas
    {
        get { return mAtlas; }
        set
        {
            if (mAtlas == value)
            {
                return;
            }
            mAtlas = value;
            if (string.IsNullOrEmpty(mSpriteName) && mAtlas != null && mAtlas.spriteList.Count > 0)
            {
                mSpriteName = mAtlas.spriteList[0].name;
            }
        }
    }

    public string spriteName
    {
        get { return mSpriteName; }
        set { mSpriteName = value; }
    }

    public UISpriteData GetAtlasSprite()
    {
        return mAtlas == null || string.IsNullOrEmpty(mSpriteName) ? null : mAtlas.GetSprite(mSpriteName);
    }

    // A simple or filled sprite takes the size of its sprite in the atlas.
    public override void MakePixelPerfect()
    {
        base.MakePixelPerfect();
        UISpriteData sprite = GetAtlasSprite();
        // NGUI also sizes a sliced or advanced sprite whose data has no border. Sprite data here
        // holds no borders, so only simple and filled sprites are sized.
        if (sprite == null || (type != Type.Simple && type != Type.Filled))
        {
            return;
        }
        float pixelSize = mAtlas.pixelSize;
        int w = Mathf.RoundToInt(pixelSize * (sprite.width + sprite.paddingLeft + sprite.paddingRight));
        int h = Mathf.RoundToInt(pixelSize * (sprite.height + sprite.paddingTop + sprite.paddingBottom));
        if ((w & 1) == 1)
        {
            ++w;
        }
        if ((h & 1) == 1)
        {
            ++h;
        }
        mWidth = w;
        mHeight = h;
    }
}

public class UILabel : UIWidget
{
    public enum Effect
    {
        None,
        Shadow,
        Outline,
        Outline8
    }

    string mText = "";

    public Font trueTypeFont;
    public bool supportEncoding = true;
    public Effect effectStyle = Effect.None;
    public Color effectColor = Color.black;
    public Vector2 effectDistance = Vector2.one;
    public bool applyGradient = false;
    public Color gradientTop = Color.white;
    public Color gradientBottom = new Color(0.7f, 0.7f, 0.7f);

    public string text
    {
        get { return mText; }
        // Setting text never changes the label's size here. In NGUI a label may resize itself to
        // its text, depending on its overflow method.
        set { mText = value ?? ""; }
    }
}

[Serializable]
public class UISpriteData
{
    public string name = "Sprite";
    public int x = 0;
    public int y = 0;
    public int width = 0;
    public int height = 0;
    public int paddingLeft = 0;
    public int paddingRight = 0;
    public int paddingTop = 0;
    public int paddingBottom = 0;
}

public class UIAtlas : MonoBehaviour
{
    Material material;
    List<UISpriteData> mSprites = new List<UISpriteData>();
    float mPixelSize = 1f;
    UIAtlas mReplacement;

    public Material spriteMaterial
    {
        get { return mReplacement != null ? mReplacement.spriteMaterial : material; }
        set
        {
            if (mReplacement != null)
            {
                mReplacement.spriteMaterial = value;
            }
            else
            {
                material = value;
            }
        }
    }

    public List<UISpriteData> spriteList
    {
        get { return mReplacement != null ? mReplacement.spriteList : mSprites; }
        set
        {
            if (mReplacement != null)
            {
                mReplacement.spriteList = value;
            }
            else
            {
                mSprites = value;
            }
        }
    }

    public Texture texture
    {
        get
        {
            if (mReplacement != null)
            {
                return mReplacement.texture;
            }
            return material != null ? material.mainTexture : null;
        }
    }

    public float pixelSize
    {
        get { return mReplacement != null ? mReplacement.pixelSize : mPixelSize; }
        set
        {
            if (mReplacement != null)
            {
                mReplacement.pixelSize = value;
            }
            else
            {
                mPixelSize = Mathf.Clamp(value, 0.25f, 4f);
            }
        }
    }

    // The atlas that stands in for this one; an atlas may not replace itself.
    public UIAtlas replacement
    {
        get { return mReplacement; }
        set
        {
            UIAtlas rep = value;
            // NGUI also clears the new atlas's own replacement when it points back at this atlas,
            // and drops this atlas's material. Here only self-replacement is refused.
            if (rep == this)
            {
                rep = null;
            }
            mReplacement = rep;
        }
    }

    public UISpriteData GetSprite(string name)
    {
        if (mReplacement != null)
        {
            return mReplacement.GetSprite(name);
        }
        if (string.IsNullOrEmpty(name))
        {
            return null;
        }
        return mSprites.Find(s => s != null && s.name == name);
    }

    /// <summary>
    /// The body is empty; lookups here search the list each time. NGUI rebuilds its name-to-index
    /// table here.
    /// </summary>
    public void MarkSpriteListAsChanged()
    {
    }
}

public class UIDrawCall : MonoBehaviour
{
    public enum Clipping
    {
        None = 0,
        TextureMask = 1,
        SoftClip = 3,
        ConstrainButDontClip = 4
    }
}

public class UIPanel : UIRect
{
    float mAlpha = 1f;
    int mDepth = 0;
    UIDrawCall.Clipping mClipping = UIDrawCall.Clipping.None;
    Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);
    Vector2 mClipSoftness = new Vector2(4f, 4f);
    Vector2 mClipOffset = Vector2.zero;
    Texture2D mClipTexture;

    public bool softBorderPadding = true;

    public override float alpha
    {
        get { return mAlpha; }
        set { mAlpha = Mathf.Clamp01(value); }
    }

    public int depth
    {
        get { return mDepth; }
        set { mDepth = value; }
    }

    public UIDrawCall.Clipping clipping
    {
        get { return mClipping; }
        set { mClipping = value; }
    }

    public Vector4 baseClipRegion
    {
        get { return mClipRange; }
        set { mClipRange = value; }
    }

    public Vector2 clipOffset
    {
        get { return mClipOffset; }
        set { mClipOffset = value; }
    }

    public Vector2 clipSoftness
    {
        get { return mClipSoftness; }
        set { mClipSoftness = value; }
    }

    public Texture2D clipTexture
    {
        get { return mClipTexture; }
        set { mClipTexture = value; }
    }

    // The clipped area (centre and size) in the panel's space, or the screen when the panel does not clip.
    public Vector4 finalClipRegion
    {
        get
        {
            Vector2 size = GetViewSize();
            if (mClipping != UIDrawCall.Clipping.None)
            {
                return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, size.x, size.y);
            }
            return new Vector4(0f, 0f, size.x, size.y);
        }
    }

    public float width
    {
        get { return GetViewSize().x; }
    }

    public float height
    {
        get { return GetViewSize().y; }
    }

    public override Vector3[] worldCorners
    {
        get
        {
            // When the panel does not clip, NGUI takes these corners from its anchor camera's view
            // if it has one. Here they always form a screen-sized rectangle around the panel's
            // origin.
            Vector4 cr = finalClipRegion;
            float x0 = cr.x - 0.5f * cr.z;
            float y0 = cr.y - 0.5f * cr.w;
            float x1 = x0 + cr.z;
            float y1 = y0 + cr.w;
            return new[]
            {
                transform.TransformPoint(new Vector3(x0, y0, 0f)),
                transform.TransformPoint(new Vector3(x0, y1, 0f)),
                transform.TransformPoint(new Vector3(x1, y1, 0f)),
                transform.TransformPoint(new Vector3(x1, y0, 0f))
            };
        }
    }

    public Vector2 GetViewSize()
    {
        if (mClipping != UIDrawCall.Clipping.None)
        {
            return new Vector2(mClipRange.z, mClipRange.w);
        }
        // Unlike NGUI, the raw screen size is used, with no scaling by the UIRoot's pixel size
        // adjustment.
        return new Vector2(Screen.width, Screen.height);
    }

    // Sets the clipped area: centre (x, y) and size, rounded to even pixels.
    public void SetRect(float x, float y, float width, float height)
    {
        int finalWidth = Mathf.FloorToInt(width + 0.5f);
        int finalHeight = Mathf.FloorToInt(height + 0.5f);
        finalWidth = Math.Max((finalWidth >> 1) << 1, 2);
        finalHeight = Math.Max((finalHeight >> 1) << 1, 2);
        baseClipRegion = new Vector4(Mathf.Floor(x + 0.5f), Mathf.Floor(y + 0.5f), finalWidth, finalHeight);
    }

    // The offset that brings the rectangle (min, max), given in the panel's space, inside the clipped area.
    public Vector3 CalculateConstrainOffset(Vector2 min, Vector2 max)
    {
        Vector4 cr = finalClipRegion;
        float offsetX = cr.z * 0.5f;
        float offsetY = cr.w * 0.5f;
        var minArea = new Vector2(cr.x - offsetX, cr.y - offsetY);
        var maxArea = new Vector2(cr.x + offsetX, cr.y + offsetY);
        if (softBorderPadding && mClipping == UIDrawCall.Clipping.SoftClip)
        {
            minArea.x += mClipSoftness.x;
            minArea.y += mClipSoftness.y;
            maxArea.x -= mClipSoftness.x;
            maxArea.y -= mClipSoftness.y;
        }
        Vector2 offset = NGUIMath.ConstrainRect(min, max, minArea, maxArea);
        return new Vector3(offset.x, offset.y, 0f);
    }
}
