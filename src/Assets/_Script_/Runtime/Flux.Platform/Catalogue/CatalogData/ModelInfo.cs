using System.Collections.Generic;
using System.Xml.Serialization;
using FluxCore;

/// <summary>
/// The model an item is drawn with: the mesh's asset name and its materials by name, the first being the main one
/// (the one a colour choice paints). The materials themselves are the entries of the Materials collection.
/// </summary>
public class ModelInfo
{
    public string MeshName;

    [XmlElement("Material")]
    public List<string> MaterialNames = new List<string>();

    /// <summary>
    /// A copy of the material at the index (0: the main one), so the caller may set its shader parameters; null
    /// when the model has no such material or the Materials collection doesn't hold it.
    /// </summary>
    public MaterialInfo GetMaterialInfo(int index = 0)
    {
        if (index < 0 || index >= MaterialNames.Count)
        {
            SingletonComponent<LogManager>.Instance.logError("Model " + MeshName + " has no material " + index, LogPriority.High, "ModelInfo", "GetMaterialInfo");
            return null;
        }
        MaterialInfoCollection materials = ManagerBase<GameManager>.Instance.materialInfoCollection;
        MaterialInfo matInfo = materials != null ? materials.GetMaterialInfo(MaterialNames[index]) : null;
        if (matInfo == null)
        {
            SingletonComponent<LogManager>.Instance.logError("No material " + MaterialNames[index], LogPriority.High, "ModelInfo", "GetMaterialInfo");
            return null;
        }
        return new MaterialInfo(matInfo);
    }

    public bool IsMainMaterial(int materialId)
    {
        MaterialInfo mainMaterial = GetMaterialInfo(0);
        return mainMaterial != null && mainMaterial.Id == materialId;
    }

    /// <summary>
    /// A gray scale model takes its colour from its shader: its main material is drawn with the coloured shader.
    /// </summary>
    public bool IsGrayScale()
    {
        MaterialInfo mainMaterial = GetMaterialInfo(0);
        return mainMaterial != null && mainMaterial.IsGrayScale();
    }
}
