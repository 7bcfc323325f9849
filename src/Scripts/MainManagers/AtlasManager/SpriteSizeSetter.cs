using UnityEngine;

/// <summary>
/// Keeps a sprite inside a box: after its sprite changes, it is sized to the sprite's own proportions,
/// as large as fits within MaxWidth x MaxHeight (the size it had when first asked, unless set).
/// </summary>
[RequireComponent(typeof(UISprite))]
public class SpriteSizeSetter : MonoBehaviour
{
    public int MaxWidth;
    public int MaxHeight;

    private UISprite _sprite;

    public void ResetSize()
    {
        if (_sprite == null)
        {
            _sprite = GetComponent<UISprite>();
        }
        if (_sprite == null)
        {
            return;
        }

        if (MaxWidth <= 0)
        {
            MaxWidth = _sprite.width;
        }
        if (MaxHeight <= 0)
        {
            MaxHeight = _sprite.height;
        }

        UISpriteData data = _sprite.GetAtlasSprite();
        if (data == null || data.width <= 0 || data.height <= 0)
        {
            _sprite.SetDimensions(MaxWidth, MaxHeight);
            return;
        }

        float scale = Mathf.Min((float)MaxWidth / data.width, (float)MaxHeight / data.height);
        _sprite.SetDimensions(Mathf.Max(1, Mathf.RoundToInt(data.width * scale)), Mathf.Max(1, Mathf.RoundToInt(data.height * scale)));
    }
}
