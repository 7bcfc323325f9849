/// <summary>
/// Stores one color as six integers: red, green, blue, alpha, saturation and hue. It can be set
/// directly or from a MaterialInfo, reading each shader parameter by name with 0 as the fallback,
/// so a material lacking Hue yields Hue 0. CharacterPartColorPickerUI compares the Hue field with a
/// button's hue to decide its tick.
/// </summary>
public class ColorInfo
{
    #region Fields

    public int Red;
    public int Green;
    public int Blue;
    public int Alpha;
    public int Saturation;
    public int Hue;

    #endregion

    #region Constructors

    public ColorInfo()
    {
        
    }

    public ColorInfo(int red, int green, int blue, int alpha, int saturation, int hue)
    {
        SetParameters(red, green, blue, alpha, saturation, hue);
    }

    public ColorInfo(MaterialInfo matInfo)
    {
        SetParameters(matInfo);
    }
    
    #endregion

    #region Custom Methods

    public void SetParameters(int red, int green, int blue, int alpha, int saturation, int hue)
    {
        Red = red;
        Green = green;
        Blue = blue;
        Alpha = alpha;
        Saturation = saturation;
        Hue = hue;
    }

    public void SetParameters(MaterialInfo matInfo)
    {
        Red = matInfo.GetShaderParameterInt("Red", 0);
        Green = matInfo.GetShaderParameterInt("Green", 0);
        Blue = matInfo.GetShaderParameterInt("Blue", 0);
        Alpha = matInfo.GetShaderParameterInt("Alpha", 0);
        Saturation = matInfo.GetShaderParameterInt("Saturation", 0);
        Hue = matInfo.GetShaderParameterInt("Hue", 0);
    }

    #endregion
}
