using com.calnero.xml;

/// <summary>
/// One of the colours a multi-colour item can be worn in: the colour's type, the shader parameters that paint the
/// item's main material in it and the sprite of its button in the dress-up menu.
/// </summary>
public class MultiColorDetail
{
    public ColorType Type;

    public ShaderInfo ShaderInfo = new ShaderInfo();

    public SpritePath Thumbnail = new SpritePath();

    public SpritePath GetSpritePath()
    {
        return Thumbnail;
    }

    /// <summary>
    /// Becomes a copy of the other colour (its own shader parameters, so painting one doesn't change the other).
    /// </summary>
    public void CopyOf(MultiColorDetail multiColor)
    {
        Type = multiColor.Type;
        ShaderInfo = new ShaderInfo();
        ShaderInfo.CopyProperties(multiColor.ShaderInfo);
        Thumbnail = new SpritePath(multiColor.Thumbnail.AtlasName, multiColor.Thumbnail.SpriteName);
    }
}
