using System;
using System.Collections.Generic;
using com.calnero.xml;
using FluxCore;
using UnityEngine;

/// <summary>
/// One equipped item with the materials, bones and mesh instances built for it.
/// </summary>
public class CharacterPart
{
    public ItemBase itemBase;
    // This structure is used when you're using CharacterPart not in a game object(Model Preview).
    public List<Transform> boneList = new List<Transform>();
    public List<CombineInstance> cInstances = new List<CombineInstance>();
    public List<Material> materialList = new List<Material>();
    /// <summary>
    /// Slot index to material name; CheckMaterialOrder uses it to put materialList into slot order.
    /// </summary>
    public readonly Dictionary<int, string> matOrder = new Dictionary<int, string>();
    /// <summary>
    /// Stored without the "mat_" prefix; the material is looked up as "mat_" + skinName.
    /// </summary>
    public string skinName = "evlevo_bodypart_skin_yellow";
    public MultiColorDetail selectedColor;

    /// <summary>
    /// The name must resolve to an item when a color is given, because the color detail is read
    /// from it.
    /// </summary>
    public CharacterPart(string cpName, ColorType colorSelection = ColorType.None, string activeSkin = null)
    {
        this.itemBase = ManagerBase<WardrobeManager>.Instance.GetCustomizableItem<CustomizableItem>(cpName);

        if (activeSkin != null)
        {
            skinName = activeSkin;
        }

        if (colorSelection != ColorType.None)
        {
            UpdateSelectedColor(itemBase.ItemInfo.GetMultiColorDetail(colorSelection));
        }
    }

    public CharacterPart(AnimatableItem animatableItem)
    {
        this.itemBase = animatableItem;
    }

    public CharacterPart(CustomizableItem customItem, string activeSkin = null)
    {
        this.itemBase = customItem;

        if (activeSkin != null)
        {
            skinName = activeSkin;
        }
    }

    public string PartName
    {
        get
        {
            return itemBase == null ? null : itemBase.ItemInfo.Name;
        }
    }

    #region Public Methods
    /// <summary>
    /// Works from a snapshot because slots are overwritten while searching. A name with no match
    /// leaves null in that slot, and each key must be below materialList.Count.
    /// </summary>
    public void CheckMaterialOrder()
    {
        var tmpList = new List<Material>(materialList);
        foreach (var kvPair in matOrder)
        {
            materialList[kvPair.Key] = tmpList.Find(m => m.name == kvPair.Value);
        }
    }

    /// <summary>
    /// Gets the specific type of the part from the third segment of its name.
    /// </summary>
    /// <returns>The part type.</returns>
    public string GetPartType()
    {
        // Throws if the name has fewer than three segments.
        return this.itemBase.ItemInfo.Name.Split('_')[2];
    }

    public bool IsSkinMaterial(string matName)
    {
        return matName != null && matName.StartsWith("mat_evlevo_bodypart_skin");
    }

    /// <summary>
    /// Asserts if the customizable part is type of specified BodyPartType 
    /// </summary>
    /// <returns><c>true</c>, if type of specified was ased, <c>false</c> otherwise.</returns> 
    public bool IsTypeOf(BodyPartType bpType)
    {
        // These rely on itemBase being a CustomizableItem.
        return (itemBase as CustomizableItem).IsTypeOf(bpType);
    }

    /// <summary>
    /// Asserts if the customizable part is type of specified CustomizableItemType 
    /// </summary>
    /// <returns><c>true</c>, if type of specified was ased, <c>false</c> otherwise.</returns> 
    public bool IsTypeOf(CustomizableItemType cType)
    {
        return (itemBase as CustomizableItem).IsTypeOf(cType);
    }

    /// <summary>
    /// Asserts if the wearable part is type of specified DressType 
    /// </summary>
    /// <returns><c>true</c>, if type of specified was ased, <c>false</c> otherwise.</returns>  
    public bool IsTypeOf(DressType dType)
    {
        return (itemBase as CustomizableItem).IsTypeOf(dType);
    }

    /// <summary>
    /// Skin-named slots are swapped for skinMat. When the model's first material is gray scale,
    /// every other non-null slot is swapped as well.
    /// </summary>
    public void RefreshSkinMaterial(MaterialInfo skinMatInfo, Material skinMat, bool forceRefresh = true)
    {
        if (skinMatInfo == null)
        {
            SingletonComponent<LogManager>.Instance.logError("SkinMatInfo cannot be null",
                LogPriority.HIGH, "CharacterPart", "RefreshSkinMaterial");
            return;
        }

        for (int i = 0; i < materialList.Count; i++)
        {
            Material mat = materialList[i];
            // Always the model's first material info, so the gray-scale test depends on the model,
            // not on the slot.
            var matInfo = itemBase.ItemInfo.ModelInfo.GetMaterialInfo(0);

            if (materialList[i] == null || matInfo == null)
            {
                continue;
            }

            if (IsSkinMaterial(mat.name))
            {
                materialList[i] = skinMat;

                if (forceRefresh)
                {
                    materialList[i].RefreshMaterialShader();
                }
            }
            else if (matInfo.IsGrayScale())
            {
                // Both branches store the same skinMat instance, so preparing it here changes
                // every slot that holds it.
                materialList[i] = skinMat;

                // Copy material info from gray scale material info, parameters from skin mat.
                var newMatInfo = new MaterialInfo();
                // Asset identity comes from the part, shader parameters from the skin.
                newMatInfo.CopyAssetIdentity(matInfo);
                newMatInfo.CopyProperties(skinMatInfo);
                materialList[i].PrepareMaterial(newMatInfo);

                if (forceRefresh)
                {
                    materialList[i].RefreshMaterialShader();
                }
            }
        }

        // Keep skin material name up to date
        skinName = skinMatInfo.Name.Replace("mat_", string.Empty);
    }

    /// <summary>
    /// A null mat or matInfo is logged and returns without calling the callback. matInfo is
    /// modified in place.
    /// </summary>
    public void SetMaterial(Material mat, MaterialInfo matInfo, Action<CharacterPart> callback)
    {
        if (mat == null)
        {
            SingletonComponent<LogManager>.Instance.logError("Material cannot be null",
                LogPriority.HIGH, "CharacterPart", "SetMaterial");
            return;
        }

        if (matInfo == null)
        {
            SingletonComponent<LogManager>.Instance.logError("MaterialInfo cannot be null",
                LogPriority.HIGH, "CharacterPart", "SetMaterial");
            return;
        }

        if (this.itemBase.ItemInfo.ModelInfo.IsGrayScale())
        {
            var skinMatInfo = ManagerBase<GameManager>.Instance.materialInfoCollection.GetMaterialInfo("mat_" + skinName);
            // Copied only when the skin shader has exactly six parameters.
            if (skinMatInfo != null && skinMatInfo.ShaderInfo.ShaderParameters.Count == 6)
            {
                // Use the skin's shader parameters for gray scale parts.
                matInfo.ShaderInfo.CopyProperties(skinMatInfo.ShaderInfo);
                matInfo.ShaderInfo.Type = ShaderType.UnlitColored;
            }
        }

        // If we already have a color selection, add it to the itemInfo
        if (selectedColor != null && itemBase.IsMultiColorItem() && itemBase.ItemInfo.ModelInfo.IsMainMaterial(matInfo.Id))
        {
            // Runs after the gray-scale copy, so the selected color replaces it on the main
            // material.
            matInfo.ShaderInfo = selectedColor.ShaderInfo;
        }

        mat.PrepareMaterial(matInfo);
        // Appended first; CheckMaterialOrder then moves named materials into their slots.
        materialList.Add(mat);
        CheckMaterialOrder();

        if (callback != null)
        {
            callback(this);
        }
    }

    /// <summary>
    /// Recolors slot 0 only, and not for item sets. materialList must not be empty when a color
    /// applies.
    /// </summary>
    public void SetItemColor(MultiColorDetail multiColor, bool forceMultiColor = false)
    {
        UpdateSelectedColor(multiColor);

        // Set color of the part
        if (selectedColor != null && itemBase.ItemInfo.Type != GeneralItemType.CustomizableItemSet)
        {
            if (forceMultiColor || itemBase.IsMultiColorItem())
            {
                // The fresh info carries only the shader type and parameters, no asset identity.
                var newMatInfo = new MaterialInfo();
                newMatInfo.ShaderInfo.Type = selectedColor.ShaderInfo.Type;
                newMatInfo.ShaderInfo.ShaderParameters.AddRange(selectedColor.ShaderInfo.ShaderParameters);

                this.materialList[0].PrepareMaterial(newMatInfo);
                this.materialList[0].RefreshMaterialShader();
            }
        }
    }
    #endregion

    #region Private Methods

    /// <summary>
    /// A null color keeps the existing selection; the first non-null one creates it.
    /// </summary>
    void UpdateSelectedColor(MultiColorDetail multiColor)
    {
        if (multiColor == null)
        {
            return;
        }

        if (selectedColor == null)
        {
            selectedColor = new MultiColorDetail();
        }

        selectedColor.CopyOf(multiColor);
    }
    #endregion
}
