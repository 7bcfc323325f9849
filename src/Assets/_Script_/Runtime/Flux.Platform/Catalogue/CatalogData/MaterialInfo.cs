/*
 * Describes a catalogue material by id, name and asset name, with shader settings kept in a
 * ShaderInfo that reads and copies parameters. The typed getters parse the stored string parameter
 * and fall back to a default.
 */
using System;
using FluxCore;
using Newtonsoft.Json;

public class MaterialInfo
{
	public string AssetName;

	public int Id;

	public string Name;

	public ShaderInfo ShaderInfo = new ShaderInfo();

    public MaterialInfo() { }

    /// <summary>
    /// A null source leaves the identity fields at their defaults and keeps the fresh ShaderInfo.
    /// </summary>
    public MaterialInfo(MaterialInfo matInfo)
    {
        if (matInfo != null)
        {
            this.Id = matInfo.Id;
            this.Name = matInfo.Name;
            this.AssetName = matInfo.AssetName;
            ShaderInfo.CopyProperties(matInfo.ShaderInfo);
        }
    }

    /// <summary>
    /// Copies only the identity fields and leaves shader settings untouched, the counterpart of
    /// CopyProperties.
    /// </summary>
    public void CopyAssetIdentity(MaterialInfo matInfo)
    {
        this.Id = matInfo.Id;
        this.Name = matInfo.Name;
        this.AssetName = matInfo.AssetName;
    }

    public void CopyProperties(MaterialInfo matInfo)
    {
        ShaderInfo.CopyProperties(matInfo.ShaderInfo);
    }


    public string GetShaderParameter(string key)
    {

        return ShaderInfo.GetShaderParameter(key);
    }
    public int GetShaderParameterInt (string key, int defaultValue = 0)
    {
        int ret = defaultValue;
        // TryParse sets ret to 0 on failure, so the default is restored; e.g. "abc" gives
        // defaultValue.
        if (!int.TryParse(ShaderInfo.GetShaderParameter(key), out ret))
            ret = defaultValue;
        return ret;
    }

    public float GetShaderParameterFloat(string key, float defaultValue = 0.0f)
    {
        float ret = defaultValue;
        // Float parsing follows the current culture, so the decimal separator matters.
        if (!float.TryParse(ShaderInfo.GetShaderParameter(key), out ret))
            ret = defaultValue;
        return ret;
    }

    public bool IsGrayScale()
    {
        // Only the UnlitColored shader type counts as grayscale.
        return ShaderInfo.Type == ShaderType.UnlitColored;
    }

}
