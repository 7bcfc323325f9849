/*
 * Builds the rendered mesh for one character part on its GameObject. Start hides the renderer and
 * runs PrepareMaterials, which loads the part's material and mesh at the same time through
 * CharacterPartStorage. It then copies the mesh settings, fills the CharacterPart material list
 * and maps bone names to the parent CharacterConfigController's transforms. Item sets, skin,
 * eyelash and mouth parts skip this and are marked ready at once. Other code polls IsReady, which
 * is false while materials load. Skin and multi-color changes later rewrite the part's materials
 * and push them to the renderer through RefreshSmrDetails.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using FluxCore;
using UnityEngine;

public class CharacterPartController : MonoBehaviour
{
    public CharacterPart charPart;
    /// <summary>
    /// Set by ActivateItem: Bought when the wardrobe holds an active element with this item's Id,
    /// Tried when shown but not owned, and Inactive when hidden.
    /// </summary>
    public CharacterPartState state = CharacterPartState.Tried;

    public bool updateWhenOffScreen = false;

    SkinnedMeshRenderer baseSmr;
    readonly Dictionary<int, string> matOrder = new Dictionary<int, string>();

    bool isReady = false;


    #region Public Methods
    public void ActivateItem(bool activate)
    {
        if (activate)
        {
            WardrobeElement welement = ManagerBase<WardrobeManager>.Instance.FindInWardrobeWithId(charPart.itemBase.ItemInfo.Id);
            if (welement != null && welement.IsActive)
            {
                state = CharacterPartState.Bought;
            }
            else
            {
                state = CharacterPartState.Tried;
            }
        }
        else
        {
            state = CharacterPartState.Inactive;
        }

        // This is because we don't want to deactivate it when character is still swiping.
        gameObject.ActivateComponent(typeof(Renderer), activate);
    }

    /// <summary>
    /// Does nothing, and leaves isReady unchanged, when either argument is null. For body parts
    /// that change with skin, it uses the material whose detail matches the new skin material's
    /// name, or model material 0 if none matches, as the skin material. isReady stays false until
    /// the load callback runs.
    /// </summary>
    public IEnumerator ChangeSkinMaterial(MaterialInfo skinMatInfo, Material skinMat, bool forceRefresh = true)
    {
        if (skinMatInfo != null && skinMat != null)
        {
            isReady = false;
            var cItem = charPart.itemBase as CustomizableItem;
            if (cItem.IsTypeOf(CustomizableItemType.BodyPart) && (cItem as BodyPart).IsColorChangeWithSkin())
            {
                var mDetail = (cItem as BodyPart).ChangeWithSkinColorDetails.Find(mc => mc.SkinBaseAsset == skinMat.name);
                MaterialInfo mInfo = null;

                if (mDetail != null)
                {
                    mInfo = ManagerBase<GameManager>.Instance.materialInfoCollection.GetMaterialInfo(mDetail.MaterialId);
                }
                else
                {
                    mInfo = cItem.ItemInfo.ModelInfo.GetMaterialInfo(0);
                }

                // The material arrives through a callback, so isReady is set inside it and not
                // after this line.
                yield return CharacterPartStorage.GetCharacterMaterial(mInfo.AssetName, multiColorMat =>
                {
                    charPart.RefreshSkinMaterial(skinMatInfo, multiColorMat, forceRefresh);
                    isReady = true;
                });
            }
            else
            {
                charPart.RefreshSkinMaterial(skinMatInfo, skinMat, forceRefresh);
                isReady = true;
            }
        }

        yield return null;
    }

    public bool IsReady()
    {
        return isReady;
    }

    public IEnumerator PrepareMaterials()
    {
        var partModelInfo = charPart.itemBase.ItemInfo.ModelInfo;
        var partMaterialInfo = partModelInfo.GetMaterialInfo(0);

        string matName = partMaterialInfo.Name;
        // The default skin placeholder is swapped for the part's current skin, so skin-textured
        // parts load the active skin material.
        if (matName == "mat_evlevo_bodypart_skin_yellow")
        {
            matName = "mat_" + charPart.skinName;
        }

        MaterialInfo matInfo = new MaterialInfo(ManagerBase<GameManager>.Instance.materialInfoCollection.GetMaterialInfo(matName));

        // Counts down from 2 as the material and the mesh callbacks each fire; both coroutines run
        // at once, and the wait below ends when both are done.
        int requestCount = 2;
        Material mat = null;
        StartCoroutine(CharacterPartStorage.GetCharacterMaterial(matInfo.AssetName, m =>
        {
            mat = m;
            requestCount -= 1;
        }));

        SkinnedMeshRenderer skinnedMesh = null;
        StartCoroutine(CharacterPartStorage.GetCharacterModel(partModelInfo.MeshName, smr =>
        {
            skinnedMesh = smr;
            requestCount -= 1;
        }));

        yield return new WaitUntil(() => requestCount == 0);

        // Add everything beforehand, copy layer as well to be activated receive touch etc.
        baseSmr = this.gameObject.GetComponent<SkinnedMeshRenderer>();
        // Copies the loaded renderer's settings onto this object's renderer; bones and materials
        // are set again later by RefreshSmrDetails.
        baseSmr.GetCopyOf(skinnedMesh);

        // When this part is ready, set material index and add material to material list, 
        // so it can be set correctly as it is supposed to be.
        charPart.materialList.Clear();
        matOrder.Clear();
        matOrder.Add(0, matInfo.AssetName);

        // Eye require special treatment as a result of its unique layer of blank eyeball beneath the eye texture
        if (charPart.IsTypeOf(BodyPartType.Eye))
        {
            Material baseMat = this.gameObject.GetComponentInParent<CharacterConfigController>().eyeBaseMaterial;
            // The eye texture is combined with the base eyeball texture from the parent config, so
            // the blank eyeball shows beneath it.
            Texture2D texture = MaterialUtil.CombineTextures(baseMat.mainTexture as Texture2D, mat.mainTexture as Texture2D);
            mat.mainTexture = texture;
            charPart.SetMaterial(mat, matInfo, null);
        }
        else
        {
            charPart.SetMaterial(mat, matInfo, null);

            // If it is dress/glasses, no need to set skin material
            if (skinnedMesh.sharedMaterials.Length == 2)
            {
                // Glasses never use skin material, glass itself has material.
                if (charPart.IsTypeOf(DressType.Glasses))
                {
                    matInfo = charPart.itemBase.ItemInfo.ModelInfo.GetMaterialInfo(1);
                    yield return CharacterPartStorage.GetCharacterMaterial(matInfo.AssetName,
                        m => mat = m);
                    matOrder.Add(1, matInfo.AssetName);
                    charPart.SetMaterial(mat, matInfo, null);
                }
                else // Use skin material if it is not wear or glasses
                {
                    var config = this.gameObject.GetComponentInParent<CharacterConfigController>();
                    var skinMat = config.skinMaterial; 
                    var skinMatInfo = config.skinMatInfo;

                    // If material doesnt exist use skin material that is given permanently
                    if(skinMat == null)
                    {
                        matName = "mat_" + charPart.skinName;
                        matInfo = ManagerBase<GameManager>.Instance.materialInfoCollection.GetMaterialInfo(matName);
                        yield return CharacterPartStorage.GetCharacterMaterial(matInfo.AssetName,
                            m => mat = m);
                        matOrder.Add(1, matInfo.AssetName);
                        charPart.SetMaterial(mat, matInfo, null);
                    }
                    else // If not use skin
                    {
                        charPart.SetMaterial(skinMat, skinMatInfo, null);
                    }                    
                }
            }

            // Runs only for non-eye parts; it re-tints body parts that change with skin to match
            // the current skin.
            yield return RefreshChangeColorWithSkinItem(() => { });
        }

        // Get bone information for skinned mesh renderer
        var boneDictionary = this.gameObject.GetComponentInParent<CharacterConfigController>().TransformDict;
        var boneInfo = CharacterPartStorage.GetCharacterBones(partModelInfo.MeshName);
        // Bone names are stored as a JSON string list when the mesh is loaded. Names that are
        // missing from the parent's transform dictionary are skipped, so the bone array can be
        // shorter than the list.
        var boneInfoList = JsonSupport.LoadFromString<List<string>>(boneInfo);

        foreach (var bName in boneInfoList)
        {
            if (boneDictionary.ContainsKey(bName))
            {
                charPart.boneList.Add(boneDictionary[bName]);
            }
        }

        charPart.CheckMaterialOrder();
        RefreshSmrDetails(baseSmr);

        isReady = true;
    }

    public void RefreshMaterials()
    {
        var childSkinnedMeshes = this.gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
        foreach (SkinnedMeshRenderer smr in childSkinnedMeshes)
        {
            smr.materials = charPart.materialList.ToArray();
            foreach (Material mat in smr.materials)
            {
                mat.RefreshMaterialShader();
            }
        }
    }
    // Don't use it for now.
    IEnumerator DownloadMaterial(MaterialInfo matInfo, ItemInfo itemInfo, Action<CharacterPart> callback)
    {
        yield return CharacterPartStorage.GetCharacterMaterial(matInfo.AssetName, m =>
        {
            charPart.SetMaterial(m, matInfo, callback);
        });
    }
    /// <summary>
    /// Uses an exact type match, so subclasses of BodyPart return false.
    /// </summary>
    bool IsColorChangeWithSkin()
    {
        return charPart.itemBase.GetType() == typeof(BodyPart) && (charPart.itemBase as BodyPart).IsColorChangeWithSkin();
    }

    /// <summary>
    /// Parts of these kinds are not prepared by this controller; Start marks them ready at once.
    /// </summary>
    bool IsSpecialType(CharacterPart characterPart)
    {
        return (characterPart.itemBase as CustomizableItem).IsTypeOf(CustomizableItemType.CustomizableItemSet)
            || characterPart.IsTypeOf(BodyPartType.Skin)
            || characterPart.IsTypeOf(BodyPartType.Eyelash)
            || characterPart.IsTypeOf(BodyPartType.Mouth);
    }

    /// <summary>
    /// The callback runs only after the material loads, and only for parts that change with skin;
    /// for other parts it never runs.
    /// </summary>
    IEnumerator RefreshChangeColorWithSkinItem(Action callback)
    {
        if (IsColorChangeWithSkin())
        {
            var skinMatInfo = ManagerBase<GameManager>.Instance.materialInfoCollection.GetMaterialInfo("mat_" + charPart.skinName);
            // The match is on the skin's AssetName, while ChangeSkinMaterial matches on the
            // material's object name.
            var mDetail = (charPart.itemBase as BodyPart).ChangeWithSkinColorDetails.Find(mc => mc.SkinBaseAsset == skinMatInfo.AssetName);
            MaterialInfo mInfo = null;

            if (mDetail != null)
            {
                mInfo = ManagerBase<GameManager>.Instance.materialInfoCollection.GetMaterialInfo(mDetail.MaterialId);
            }
            else
            {
                mInfo = charPart.itemBase.ItemInfo.ModelInfo.GetMaterialInfo(0);
            }

            yield return CharacterPartStorage.GetCharacterMaterial(mInfo.AssetName, multiColorMat =>
            {
                charPart.RefreshSkinMaterial(skinMatInfo, multiColorMat);
                if (callback != null)
                {
                    callback();
                }
            });
        }
    }

    /// <summary>
    /// Pushes the current bones and materials to the renderer. Before PrepareMaterials has set
    /// baseSmr, it is null and nothing happens.
    /// </summary>
    void RefreshSmrDetails(SkinnedMeshRenderer smr)
    {
        if (smr != null && charPart != null)
        {
            smr.bones = charPart.boneList.ToArray();
            smr.materials = charPart.materialList.ToArray();
            smr.updateWhenOffscreen = updateWhenOffScreen;

            smr.RefreshMaterialShaders();
        }
    }
    #endregion

    #region MonoBehaviour Methods

    IEnumerator Start()
    {
        if (IsSpecialType(charPart))
        {
            isReady = true;

            yield break;
        }

        // Hides the renderer and sets the state to Inactive until something calls
        // ActivateItem(true).
        ActivateItem(false);
        name = charPart.itemBase.ItemInfo.Name;
        yield return StartCoroutine(PrepareMaterials());
    }
    #endregion


    public void ResetMultiColor()
    {
        if (charPart.itemBase.IsMultiColorItem())
		{
            ActivateMultiColor(ColorType.None, true);
        }
    }

    #region Multi-Color Support

    /// <summary>
    /// With a null detail, the previous selection is kept and applied again if one exists.
    /// </summary>
    public void ActivateMultiColor(MultiColorDetail multiColor, bool forceMultiColor = false)
    {
        // Set color of the part
        charPart.SetItemColor(multiColor, forceMultiColor);

        RefreshSmrDetails(baseSmr);
    }

    public void ActivateMultiColor(ColorType selectedColor, bool forceMultiColor = false)
    {
        var multiColor = charPart.itemBase.ItemInfo.GetMultiColorDetail(selectedColor);
        if (multiColor != null)
        {
            charPart.SetItemColor(multiColor, forceMultiColor);
            RefreshSmrDetails(baseSmr);
        }
    }
    #endregion
}
