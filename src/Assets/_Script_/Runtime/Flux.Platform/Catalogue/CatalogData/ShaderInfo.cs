using System.Collections.Generic;
using System.Xml.Serialization;
using com.calnero.xml;

/// <summary>
/// The shader a material is drawn with and the parameters handed to it (colour channels, saturation, hue, tiling),
/// as a material's entry in the Materials collection gives them.
/// </summary>
public class ShaderInfo
{
    public ShaderType Type = ShaderType.Unlit;

    [XmlElement("ShaderParameter")]
    public List<KeyValue<string, string>> ShaderParameters = new List<KeyValue<string, string>>();

    public ShaderInfo()
    {
    }

    /// <summary>
    /// A shader of the type given with its parameters as pairs: key, value, key, value...
    /// </summary>
    public ShaderInfo(ShaderType type, string[] keyValuePairs)
    {
        Type = type;
        for (int i = 0; i + 1 < keyValuePairs.Length; i += 2)
        {
            AddParameter(keyValuePairs[i], keyValuePairs[i + 1]);
        }
    }

    public bool IsTypeOf(ShaderType type)
    {
        return Type == type;
    }

    /// <summary>
    /// Sets the parameter: a key already there takes the new value.
    /// </summary>
    public void AddParameter(string key, string value)
    {
        KeyValue<string, string> parameter = ShaderParameters.Find(p => p.Key == key);
        if (parameter != null)
        {
            parameter.Value = value;
        }
        else
        {
            ShaderParameters.Add(new KeyValue<string, string>(key, value));
        }
    }

    /// <summary>
    /// The parameter's value, or null when the shader has no such parameter.
    /// </summary>
    public string GetShaderParameter(string key)
    {
        KeyValue<string, string> parameter = ShaderParameters.Find(p => p.Key == key);
        return parameter != null ? parameter.Value : null;
    }

    /// <summary>
    /// Takes the other shader's type and a copy of its parameters.
    /// </summary>
    public void CopyProperties(ShaderInfo shaderInfo)
    {
        if (shaderInfo == null)
        {
            return;
        }
        Type = shaderInfo.Type;
        ShaderParameters = new List<KeyValue<string, string>>();
        foreach (KeyValue<string, string> parameter in shaderInfo.ShaderParameters)
        {
            ShaderParameters.Add(new KeyValue<string, string>(parameter.Key, parameter.Value));
        }
    }
}
