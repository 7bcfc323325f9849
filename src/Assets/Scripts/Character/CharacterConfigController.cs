/*
 * Builds and updates a character's visible parts from customizable items. It keeps two configs:
 * charConfig, the live set of parts and skin, and lastSavedCharConfig, a snapshot used to find
 * unsaved or unbought changes and to roll back to. Each non-skin item gets a child GameObject with
 * a CharacterPartController held in partControllerList. The skin is applied as a material across
 * those parts and the base model meshes. Most entry points (RegenerateCharacter,
 * RandomizeCharacter, ResetCharacter and the wardrobe callbacks) lead to ActivateItem, then
 * ActivateCustomizableItem, then AddCharacterPart, and finally to PrepareCharacterPart or
 * ChangeSkin. Work runs as parallel coroutines that are joined by polling IsReady each frame, and
 * isReady is cleared while a rebuild runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FluxCore;

/// <summary>
/// The wardrobe notification handlers below act only when isBaseCharacter is true, so other
/// instances change only through direct calls.
/// </summary>
public class CharacterConfigController : SubscriberBase, ICustomizableItemSubscriber, IMultiColorSubscriber, ISubscriber
{
    /// <summary>
    /// Live configuration: RegenerateCharacter clears partList, and PrepareCharacterPart or
    /// AddCharacterPart fill it again; skinCharPart is set by ChangeSkin.
    /// </summary>
    public CharacterConfig charConfig = new CharacterConfig();
    /// <summary>
    /// Snapshot refreshed by UpdateLastSavedConfig from the part controllers;
    /// GetUnboughtCustomizableItems, DeactivateItem and ReturnToLastConfig read it.
    /// </summary>
    public CharacterConfig lastSavedCharConfig = new CharacterConfig();

    public Material eyeBaseMaterial;

    // Indicates if it is base character preset
    public bool isBaseCharacter = false;

    /// <summary>
    /// Filled by RefreshBase with every base-body renderer outside the eyelash and mouth groups;
    /// ChangeBaseModelSkinMaterials puts the skin material on each of their slots.
    /// </summary>
    private List<GameObject> baseModelList = new List<GameObject>();
    /// <summary>
    /// Children named EL_LT or EL_RT under the base body; UpdateEyeLashMaterial assigns the eyelash
    /// material to their renderers.
    /// </summary>
    private List<GameObject> eyelashList = new List<GameObject>();

    /// <summary>
    /// RemoveInactiveParts(true) acts only when partControllerList holds more than this many
    /// controllers; for example, 31 controllers with 5 inactive drop to 26.
    /// </summary>
    private int maxPartLimit = 30;
    /// <summary>
    /// Renderers found under the mouthGRP child of the base body; UpdateMouthMaterial applies the
    /// mouth material to them.
    /// </summary>
    private List<GameObject> mouthList = new List<GameObject>();

    /// <summary>
    /// One controller per non-skin item, kept even while Inactive so that AddCharacterPart can
    /// switch it back on instead of rebuilding it.
    /// </summary>
    public List<CharacterPartController> partControllerList = new List<CharacterPartController>();
    public Material skinMaterial;
    /// <summary>
    /// Material info of the skin item's first slot; ChangeSkin sets it before GetSkinMaterial reads
    /// its asset name.
    /// </summary>
    public MaterialInfo skinMatInfo;

    /// <summary>
    /// Copied into each new part controller and onto the eyelash and mouth renderers; Start forces
    /// it on for the base character.
    /// </summary>
    public bool updateWhenOffScreen = false;
    /// <summary>
    /// Cleared while a rebuild or selection coroutine runs; IsReady also requires every part
    /// controller to pass CheckPartController.
    /// </summary>
    private bool isReady = false;
    /// <summary>
    /// Lives on this GameObject, not in partControllerList, so GetActiveItemList,
    /// CheckUnboughtCharacterParts and BuyUnboughts add it to their work explicitly.
    /// </summary>
    public CharacterPartController skinPartController;

    /// <summary>
    /// The transform dict.
    /// </summary>
    /// <value>The transform dict.</value>
    public Dictionary<string, Transform> TransformDict { get ; private set ; }

    /// <summary>
    /// Reuses the controller already built for this item id if one exists; otherwise it builds a
    /// new CharacterPart and routes it by body part type.
    /// </summary>
    public IEnumerator AddCharacterPart(CustomizableItem cItem, ColorType colorSelection = ColorType.None)
    {
        CharacterPartController partController = GetCharacterPartController(cItem);
        if (partController == null)
        {
            var cp = new CharacterPart(cItem.ItemInfo.Name, colorSelection);
            // RegenerateCharacter activates the skin before other items, so during a rebuild the
            // current skin name is normally known here.
            if (skinPartController != null)
                cp.skinName = skinPartController.charPart.PartName;
            cp.itemBase = cItem;
            yield return AddCharacterPart(cp);
        }
        else
        {
            // Eyelash materials live on the base model's eyelash renderers, which other eyelash
            // items may have changed, so a reused eyelash part re-applies its material.
            partController.ActivateItem(true);
            if (partController.charPart.IsTypeOf(BodyPartType.Eyelash))
                yield return UpdateEyeLashMaterial(partController.charPart);

            // The controller may outlive its config entry (after RegenerateCharacter's Clear or
            // RemoveCharacterPart), so the part is re-added by name, at most once.
            if (charConfig.partList.Find(cp => cp.PartName == partController.charPart.PartName) == null)
                charConfig.partList.Add(partController.charPart);
        }
    }

    /// <summary>
    /// Gets the active item list.
    /// </summary>
    /// <returns>The active item list.</returns>
    public List<CustomizableItem> GetActiveItemList()
    {
        // Collects the items of all controllers that are Tried or Bought (anything not Inactive),
        // then appends the skin item last.
        List<CustomizableItem> list = new List<CustomizableItem>();
        foreach (CharacterPartController part in partControllerList)
        {
            if (part.state != CharacterPartState.Inactive)
                list.Add(part.charPart.itemBase as CustomizableItem);
        }
        // Needs a skin to have been applied, because only ChangeSkin sets skinPartController.
        list.Add(skinPartController.charPart.itemBase as CustomizableItem);
        return list;
    }

    /// <summary>
    /// Turns stored character data into items and per-item color choices through WardrobeManager,
    /// then rebuilds from them.
    /// </summary>
    public IEnumerator RegenerateCharacter(FluxCharacterPartsData fluxCharacterData)
    {
        yield return RegenerateCharacter(ManagerBase<WardrobeManager>.Instance.GetCustomizableItems(fluxCharacterData), ManagerBase<WardrobeManager>.Instance.GetCustomizableItemColorSelections(fluxCharacterData));
    }

    ///<summary>
    /// Regenerates evlevo from given CharacterConfig
    ///</summary>
    public IEnumerator RegenerateCharacter(CharacterConfig config)
    {
        // Same rebuild, driven by a config's item list and its color choices keyed by item id.
        yield return RegenerateCharacter(config.GetCustomizableItemList(), config.GetColorSelectionDict());
    }

    /// <summary>
    /// Regenerates the character.
    /// </summary>
    /// <returns>The character.</returns>
    /// <param name="cItemList">C item list.</param>
    /// <param name="colorSelection">Color selection.</param>

    public IEnumerator RegenerateCharacter(List<CustomizableItem> cItemList, Dictionary<int, ColorType> colorSelection = null)
    {
        // Validate cItemList
        cItemList = CharacterValidator.ValidateCustomItemList(cItemList);

        // Deactive other parts and add new selections
        isReady = false;
        // The config is rebuilt from scratch, while existing controllers survive; AddCharacterPart
        // re-adds the parts of the controllers it reuses.
        charConfig.partList.Clear();
        charConfig.skinCharPart = null;
        RemoveInactiveParts();

        // Copy of the controllers present before activation, taken because new parts get appended
        // to partControllerList during the activation steps.
        var deactiveList = new List<CharacterPartController>(partControllerList);

        // First activate skin
        yield return ActivateItem(cItemList.Find(c => c.IsTypeOf(BodyPartType.Skin)));
        // The skin is activated alone and first, so new parts record its name. It is then dropped
        // from the list because ChangeSkin never adds it to partControllerList, and the wait loop
        // below would otherwise never find a controller for it and spin forever.
        cItemList.RemoveAll(c => c.IsTypeOf(BodyPartType.Skin));

        // Remaining items start in parallel; a null dictionary or a missing item id gives
        // ColorType.None.
        foreach (CustomizableItem cItem in cItemList)
            StartCoroutine(ActivateItem(cItem, (colorSelection != null && colorSelection.ContainsKey(cItem.ItemInfo.Id)) ? colorSelection[cItem.ItemInfo.Id] : ColorType.None));

        // Joins the parallel activations by checking once per frame until every requested item has
        // a ready controller; for example, if one of three items is still loading, it waits one
        // more frame.
        while (true)
        {
            bool isFinished = true;
            foreach (CustomizableItem cItem in cItemList)
            {
                CharacterPartController partController = GetCharacterPartController(cItem);
                if (partController == null || !partController.IsReady())
                {
                    isFinished = false;
                    break;
                }
            }

            if (isFinished) break;

            yield return new WaitForEndOfFrame();
        }

        // Switches off earlier controllers whose item is neither requested directly nor listed in
        // the ItemList of a requested set.
        foreach (CharacterPartController cp in deactiveList)
        {
            if (cItemList.Find(c => c.ItemInfo.Id == cp.charPart.itemBase.ItemInfo.Id || (c.IsTypeOf(CustomizableItemType.CustomizableItemSet) && (c as CustomizableItemSet).ItemList.Contains(cp.charPart.itemBase.ItemInfo.Id))) == null)
                cp.ActivateItem(false);
        }

        // After the deactivation pass, any controller in the Bought state is switched on again.
        foreach (CharacterPartController partController in partControllerList)
        {
            if (partController.state == CharacterPartState.Bought)
                partController.ActivateItem(true);
        }

        // Readiness is restored only after both passes, so IsReady pollers don't see a half-built
        // character.
        isReady = true;
    }

    /// <summary>
    /// Removes the character part list.
    /// </summary>
    /// <param name="removeList">Remove list.</param>
    private void RemoveCharacterPartList(List<CharacterPartController> removeList)
    {
        // Removes each controller from both lists and destroys it in the same frame. The caller
        // must pass a separate list, because this loop changes partControllerList.
        foreach (CharacterPartController cp in removeList)
        {
            partControllerList.Remove(cp);
            charConfig.partList.Remove(cp.charPart);
            DestroyImmediate(cp.gameObject);
        }
    }

    /// <summary>
    /// For the base character, Init runs and off-screen updates are forced on before any part is
    /// created, so every later part inherits the setting.
    /// </summary>
    private void Start()
    {
        if (isBaseCharacter)
        {
            Init();
            updateWhenOffScreen = true;
        }

        // Fills the eyelash, mouth and base model lists; skin, eyelash and mouth updates reach
        // only the renderers collected here.
        RefreshBase();

        // Initialize Transform Dictionary
        TransformDict = new Dictionary<string, Transform>();
        // Includes inactive children. When names repeat, the first Transform in hierarchy order is
        // kept and later ones are ignored.
        Transform[] transformList = this.gameObject.GetComponentsInChildren<Transform>(true);
        foreach (Transform t in transformList)
        {
            if (!TransformDict.ContainsKey(t.name))
                TransformDict.Add(t.name, t);
        }

        isReady = true;

        // Add missing components
        if (isBaseCharacter)
            NGUITools.AddMissingComponent<CharacterGestureHandler>(this.gameObject);
        // Every character gets the interaction setup; only the base character gets the gesture
        // handler.
        NGUITools.AddMissingComponent<CharacterInteractionSetup>(this.gameObject);
    }

    /// <summary>
    /// Unregisters only when the manager is active, and removes the same four event types that
    /// Subscribe registers.
    /// </summary>
    public void CancelSubscription()
    {
        if (ManagerBase<WardrobeManager>.IsManagerActive())
        {
            // Unregister from selected, bought and deselected item notifications
            ManagerBase<WardrobeManager>.Instance.RemoveDelegate(this, new System.Collections.Generic.List<WardrobeEventType> {
                WardrobeEventType.CustomizableItemSelected, WardrobeEventType.CustomizableItemBought,
                WardrobeEventType.CustomizableItemDeselected, WardrobeEventType.MultiColorItemSelected
            });
        }
    }

    /// <summary>
    /// After a purchase, it re-classifies each part as Bought or Tried once the character is ready.
    /// </summary>
    public void CustomizableItemBought(CustomizableItem cItem)
    {
        if (!isBaseCharacter) return;
        StartCoroutine(CheckUnboughtCharacterParts());
    }

    /// <summary>
    /// Calls with onlyRefresh set are ignored. Otherwise readiness stays cleared until
    /// DeactivateItem's callback runs.
    /// </summary>
    public void CustomizableItemDeselected(CustomizableItem cItem, bool onlyRefresh)
    {
        if (!isBaseCharacter) return;

        // Do nothing if it is a refeshing task
        if (!onlyRefresh)
        {
            isReady = false;
            StartCoroutine(DeactivateItem(cItem, delegate
            {
                isReady = true;
            }));
        }
    }

    /// <summary>
    /// The two true flags are activate and checkMaxLimit, so a user selection may prune inactive
    /// parts once the limit is passed.
    /// </summary>
    public void CustomizableItemSelected(CustomizableItem cItem)
    {
        if (!isBaseCharacter) return;
        isReady = false;

        StartCoroutine(ActivateItem(cItem, ColorType.None, true, delegate
        {
            isReady = true;
        }, true));
    }

    /// <summary>
    /// Applies the chosen color scheme to the already-built controller(s) of the item.
    /// </summary>
    public void MultiColorItemSelected(CustomizableItem cItem, MultiColorDetail multiColor)
    {
        if (!isBaseCharacter) return;
        ActivateMultiColor(cItem, multiColor);
    }

    /// <summary>
    /// Registers the same four event types that CancelSubscription removes; calls to the two
    /// methods should be paired.
    /// </summary>
    public void Subscribe()
    {
        // Register for selected, bought and deselected item notifications
        ManagerBase<WardrobeManager>.Instance.AddDelegate(this, new System.Collections.Generic.List<WardrobeEventType> {
            WardrobeEventType.CustomizableItemSelected, WardrobeEventType.CustomizableItemBought,
            WardrobeEventType.CustomizableItemDeselected, WardrobeEventType.MultiColorItemSelected
        });
    }

    /// <summary>
    /// Routes by body part type. Eyelash materials go onto the base renderers before the part's
    /// controller is built. UpdateMouthMaterial both loads the mouth material and prepares the
    /// part. Skin goes to ChangeSkin and gets no controller in partControllerList.
    /// </summary>
    public IEnumerator AddCharacterPart(CharacterPart cp)
    {
        if (cp.IsTypeOf(BodyPartType.Eyelash))
        {
            yield return UpdateEyeLashMaterial(cp);
            yield return PrepareCharacterPart(cp);
        }
        else if (cp.IsTypeOf(BodyPartType.Mouth))
        {
            yield return UpdateMouthMaterial(cp);
        }
        else if (cp.IsTypeOf(BodyPartType.Skin))
            yield return ChangeSkin(cp);
        else
            yield return PrepareCharacterPart(cp);
    }

    /// <summary>
    /// Prepares the character part.
    /// </summary>
    /// <returns>The character part.</returns>
    /// <param name="charPart">Char part.</param>
    public IEnumerator PrepareCharacterPart(CharacterPart charPart)
    {
        // Creates a child GameObject named after the part, with a SkinnedMeshRenderer and a
        // controller. The controller is registered in both lists before it is ready, so polling
        // loops find it right away and then wait on its IsReady.
        GameObject partGO = new GameObject(charPart.PartName);
        partGO.AddComponent<SkinnedMeshRenderer>();
        partGO.transform.SetParent(transform);

        CharacterPartController cpController = NGUITools.AddMissingComponent<CharacterPartController>(partGO);
        cpController.updateWhenOffScreen = this.updateWhenOffScreen;
        cpController.charPart = charPart;
        partControllerList.Add(cpController);
        charConfig.partList.Add(charPart);

        // Waits until the controller reports ready.
        yield return new WaitUntil(() => cpController.IsReady());

        // Parts whose item is a Body or Leg dress are not switched on here; every other part is
        // activated once it is ready.
        if (!(charPart.itemBase as CustomizableItem).IsTypeOf(DressType.Body) && !(charPart.itemBase as CustomizableItem).IsTypeOf(DressType.Leg))
            cpController.ActivateItem(true);
    }

    /// <summary>
    /// Removes the character part.
    /// </summary>
    /// <returns>The character part.</returns>
    /// <param name="cItem">C item.</param>
    public IEnumerator RemoveCharacterPart(CustomizableItem cItem)
    {
        // Removing a skin deletes nothing and instead reverts to the skin item named by the
        // literal; other items are removed by name.
        if (IsSkinType(cItem))
            yield return ChangeSkin("evlevo_bodypart_skin_yellow");
        else
            RemoveCharacterPart(cItem.ItemInfo.Name);
    }

    /// <summary>
    /// Resets the skin.
    /// </summary>
    public void ResetSkin()
    {
        // Started as a separate coroutine, so callers don't wait for the skin change to finish.
        StartCoroutine(ChangeSkin("evlevo_bodypart_skin_yellow"));
    }

    private IEnumerator ChangeSkin(string skinName)
    {
        yield return ChangeSkin(new CharacterPart(skinName));
    }

    private IEnumerator ChangeSkin(CharacterPart skinCP)
    {
        // Looks up the skin item by part name and takes its first material slot. The order is:
        // load the material, attach the controller and record the skin in the config, re-skin the
        // active parts and wait, update the base meshes, wait one frame, then re-skin the inactive
        // parts.
        BodyPart skinItem = ManagerBase<WardrobeManager>.Instance.GetCustomizableItem<BodyPart>(skinCP.PartName);
        skinMatInfo = skinItem.ItemInfo.ModelInfo.GetMaterialInfo(0);

        // The material comes back through the callback; it is null if the storage callback never
        // ran.
        yield return GetSkinMaterial((m) => skinMaterial = m);


        // Add Skinpart controller for syncronization
        skinPartController = NGUITools.AddMissingComponent<CharacterPartController>(this.gameObject);
        charConfig.skinCharPart = skinCP;
        skinPartController.charPart = skinCP;

        // If no material was loaded, only the controller and config change, and no mesh is
        // touched.
        if (skinMaterial != null)
        {
            // Update other parts first
            yield return RefreshAllCharacterPartMaterials(skinMatInfo, skinMaterial);

            // Then update base model
            ChangeBaseModelSkinMaterials(skinMaterial);

            yield return new WaitForEndOfFrame();

            // Update any missing inactive part
            yield return RefreshAllCharacterPartMaterials(skinMatInfo, skinMaterial, false);
        }
    }

    /// <summary>
    /// Loads the material by skinMatInfo's asset name and prepares it inside the load callback, so
    /// skinMatInfo must be set first; the result is then passed to callback.
    /// </summary>
    private IEnumerator GetSkinMaterial(Action<Material> callback)
    {
        Material skinMat = null;
        // Get/prepare skin material
        yield return CharacterPartStorage.GetCharacterMaterial(skinMatInfo.AssetName, delegate(Material mat)
        {
            skinMat = mat;
            skinMat.PrepareMaterial(skinMatInfo);
        } );

        if (callback != null)
            callback(skinMat);
    }

    /// <summary>
    /// Updates other character part materials.
    /// </summary>
    /// <param name="matInfo">Mat info.</param>
    /// <param name="skinMat">Skin mat.</param>
    private IEnumerator RefreshAllCharacterPartMaterials(MaterialInfo matInfo, Material skinMat, bool isActive = true)
    {
        // With isActive true it selects every controller that is not Inactive; with false it
        // selects only the Inactive ones. ChangeSkin's two calls therefore cover each controller
        // once.
        var cpList = partControllerList.FindAll(pc => (isActive && pc.state != CharacterPartState.Inactive) || (!isActive && pc.state == CharacterPartState.Inactive));
        foreach(CharacterPartController cp in cpList)
            StartCoroutine(cp.ChangeSkinMaterial(matInfo, skinMat, false));

        // All swaps run in parallel; materials are refreshed only after every selected controller
        // reports ready.
        yield return new WaitUntil(() => cpList.TrueForAll(cp => cp.IsReady()));

        foreach(CharacterPartController cp in cpList)
            cp.RefreshMaterials();
    }

    /// <summary>
    /// Removes the character part.
    /// </summary>
    /// <param name="partName">Part name.</param>
    private void RemoveCharacterPart(string partName)
    {
        // Removes only the first config part with this name.
        CharacterPart cp = charConfig.partList.Find(p => p.PartName == partName);
        if (cp != null)
            charConfig.partList.Remove(cp);
        CharacterPartController partController = GetCharacterPartController(partName);
        // Body and Leg parts stay visible and only lose their multi-color choice, even though
        // their entry was dropped from charConfig above.
        if (partController != null)
        {
            // Deactivate item if not a dress. Because Character needs at least one dress panty on itself.
            if (!(partController.charPart.itemBase as CustomizableItem).IsTypeOf(DressType.Body) && !(partController.charPart.itemBase as CustomizableItem).IsTypeOf(DressType.Leg))
                partController.ActivateItem(false);
            else
                partController.ResetMultiColor();
        }
    }

    /// <summary>
    /// Does nothing unless checkMaxLimit is set and the limit is exceeded. In that case every
    /// Inactive controller is destroyed and a warning is logged. For example, 32 controllers with 4
    /// inactive drop to 28; with none inactive, the warning is still logged.
    /// </summary>
    private void RemoveInactiveParts(bool checkMaxLimit=false)
    {
        if (checkMaxLimit && partControllerList.Count > maxPartLimit)
        {
            var removableList = partControllerList.FindAll(cp =>  cp.state == CharacterPartState.Inactive);
            foreach (CharacterPartController removablePart in removableList)
            {
                // Matching by item id drops every controller and config entry for that item. The
                // loop is safe because it iterates the separate FindAll result.
                partControllerList.RemoveAll(cp => cp.charPart.itemBase.ItemInfo.Id == removablePart.charPart.itemBase.ItemInfo.Id);
                charConfig.partList.RemoveAll(cp => cp.itemBase.ItemInfo.Id == removablePart.charPart.itemBase.ItemInfo.Id);
                DestroyImmediate(removablePart.gameObject);
            }
            LogManager.Instance.log("Max CharacterPart limit reached", LogPriority.Warning);
        }
    }

    /// <summary>
    /// Updates the eye lash material.
    /// </summary>
    /// <returns>The eye lash material.</returns>
    /// <param name="charPart">Char part.</param>
    private IEnumerator UpdateEyeLashMaterial(CharacterPart charPart)
    {
        // Null or non-eyelash parts are ignored. Otherwise the part's material list is replaced by
        // the single prepared slot-0 material, and that same array is assigned to each base
        // eyelash renderer.
        if (charPart != null && charPart.IsTypeOf(BodyPartType.Eyelash))
        {
            MaterialInfo matInfo = charPart.itemBase.ItemInfo.ModelInfo.GetMaterialInfo(0);
            yield return CharacterPartStorage.GetCharacterMaterial(matInfo.AssetName, delegate(Material mat)
                {
                    mat.PrepareMaterial(matInfo);
                    charPart.materialList.Clear();
                    charPart.materialList.Add(mat);
                });

            foreach (GameObject go in eyelashList)
            {
                SkinnedMeshRenderer smr = go.GetComponent<SkinnedMeshRenderer>();
                smr.materials = charPart.materialList.ToArray();
                smr.updateWhenOffscreen = updateWhenOffScreen;
                smr.RefreshMaterialShaders();
            }
        }
    }

    /// <summary>
    /// Same material flow as the eyelash version, but applied to the mouth renderers; it also
    /// always builds the part's controller at the end.
    /// </summary>
    private IEnumerator UpdateMouthMaterial(CharacterPart charPart)
    {
        if (charPart != null && charPart.IsTypeOf(BodyPartType.Mouth))
        {
            MaterialInfo matInfo = charPart.itemBase.ItemInfo.ModelInfo.GetMaterialInfo(0);
            yield return CharacterPartStorage.GetCharacterMaterial(matInfo.AssetName, (Material mat) => {
                    mat.PrepareMaterial(matInfo);
                    charPart.materialList.Clear();
                    charPart.materialList.Add(mat);
                });
            
            foreach (GameObject go in mouthList)
            {
                SkinnedMeshRenderer smr = go.GetComponent<SkinnedMeshRenderer>();
                smr.materials = charPart.materialList.ToArray();
                smr.updateWhenOffscreen = updateWhenOffScreen;
                smr.RefreshMaterialShaders();
            }
        }
        yield return PrepareCharacterPart(charPart);
    }
    /// <summary>
    /// Replaces every slot with the same skin material and keeps the slot count; for example, a
    /// renderer with 3 slots ends with skin, skin, skin.
    /// </summary>
    private void ChangeBaseModelSkinMaterials(Material skinMat)
    {
        foreach (GameObject go in baseModelList)
        {
            SkinnedMeshRenderer smr = go.GetComponent<SkinnedMeshRenderer>();
            if (smr.materials != null)
            {
                int matCount = smr.materials.Length;
                var matList = new List<Material>();
                for (int i = 0; i < matCount; i++)
                    matList.Add(skinMat);
                smr.materials = matList.ToArray();
            }
        }
    }

    /// <summary>
    /// Looks only for a direct child named pockiebase. When it is absent, the lists stay as they
    /// are and skin, eyelash and mouth updates change no base mesh.
    /// </summary>
    private void RefreshBase()
    {
        // Refresh lists
        Transform baseBody = transform.FindChild("pockiebase");
        if (baseBody != null)
        {
            eyelashList.Clear();

            for (int i = 0, itemCount = baseBody.childCount; i < itemCount; i++)
            {
                Transform current = baseBody.GetChild(i);
                // Eyelash children are stored whole. For any other child, each renderer in its
                // subtree, inactive ones included, goes to mouthList if the child is mouthGRP, and
                // to baseModelList otherwise.
                if (current.name == "EL_LT" || current.name == "EL_RT")
                    eyelashList.Add(current.gameObject);
                else
                {
                    SkinnedMeshRenderer[] smrArr = current.gameObject.GetComponentsInChildren<SkinnedMeshRenderer>(true);
                    foreach (SkinnedMeshRenderer smr in smrArr)
                    {
                        if (current.name == "mouthGRP")
                            mouthList.Add(smr.gameObject);
                        else
                            baseModelList.Add(smr.gameObject);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Checkes if selection is bought.
    /// </summary>
    public IEnumerator CheckUnboughtCharacterParts()
    {
        // Waits for the whole character. Each non-inactive part, skin included, becomes Bought if
        // its wardrobe element exists and is active, and Tried otherwise. The snapshot is then
        // refreshed with default flags, and every DressUpMenuLoader in the scene refreshes its
        // item states.
        yield return new WaitUntil(() => IsReady());
        // Works on a copy with the skin controller appended; the null check covers a skin that has
        // not been applied yet.
        foreach (CharacterPartController cp in new List<CharacterPartController>(partControllerList) { skinPartController })
        {
            if (cp != null && cp.state != CharacterPartState.Inactive)
            {
                var wItem = ManagerBase<WardrobeManager>.Instance.wardrobe.GetWardrobeElement(cp.charPart.itemBase as CustomizableItem);
                if (wItem != null && wItem.IsActive) cp.state = CharacterPartState.Bought;
                else cp.state = CharacterPartState.Tried;
            }
        }

        UpdateLastSavedConfig();

        // Refresh dressup menuLoaders
        DressUpMenuLoader[] menuLoaders = FindObjectsOfType<DressUpMenuLoader>();
        foreach (DressUpMenuLoader menuLoader in menuLoaders)
            menuLoader.RefreshMenuItemStates();
    }

    /// <summary>
    /// Gets the unbought customizable items.
    /// </summary>
    /// <returns>The unbought customizable items.</returns>
    public List<CustomizableItem> GetUnboughtCustomizableItems()
    {
        // Lists current parts that are missing from the snapshot by name and that the player's
        // wardrobe lacks. For example, with snapshot {A} and current {A, B}, where B is not owned,
        // the result is [B]. The skin is added when its name differs from the saved one and the
        // player lacks it.
        var itemList = new List<CustomizableItem>();
        // Parse current setup
        foreach (CharacterPart cp in charConfig.partList)
        {
            // Skip if part is saved before
            if (lastSavedCharConfig.partList.Find( p => p.PartName == cp.PartName) != null)
                continue;

            CustomizableItem customizableItem = ManagerBase<WardrobeManager>.Instance.GetCustomizableItem<CustomizableItem>(cp.PartName);
            if (customizableItem != null && !ManagerBase<WardrobeManager>.Instance.wardrobe.DoPlayerHaveItem(customizableItem))
                itemList.Add(customizableItem);
        }
        // Add skin if not saved before
        if (lastSavedCharConfig.skinCharPart.PartName != charConfig.skinCharPart.PartName && !ManagerBase<WardrobeManager>.Instance.DoesPlayerHaveCustomizableItem(charConfig.skinCharPart.PartName))
            itemList.Add(ManagerBase<WardrobeManager>.Instance.GetCustomizableItem<CustomizableItem>(charConfig.skinCharPart.PartName));
        return itemList;
    }

    /// <summary>
    ///  Randomizes the character.
    /// </summary>
    /// <param name="usePredifinedSet">If set to <c>true</c> use predifined set.</param>
    /// <param name="discardList">Discard list.</param>
    /// <param name="callback">Callback.</param>
    /// <param name="gender">Gender.</param>
    public IEnumerator RandomizeCharacter(bool usePredifinedSet = false, List<int> discardList = null, Action<int> callback = null, GenderType gender = GenderType.Male)
    {
        // Prunes inactive parts past the limit, then empties the config before choosing new items.
        RemoveInactiveParts(true);

        // Reset current character config
        charConfig.ResetConfig();

        var itemList = new List<CustomizableItem>();

        if (usePredifinedSet)
        {
            // The callback receives the chosen set's Id only when a set was found; otherwise
            // itemList stays empty.
            var randomCP = ManagerBase<CustomEvlevoManager>.Instance.customEvlevoCollection.GetRandom(discardList, gender);
            if (randomCP != null)
            {
                itemList.AddRange(randomCP.ActiveCustomizableItems);

                if (callback != null)
                    callback(randomCP.Id);
            }
        }
        else
        {
            // Add default dresses
            foreach (CustomizableItemConfig dressConfig in ManagerBase<WardrobeManager>.Instance.dressCollection.DefaultDresses)
                itemList.Add(ManagerBase<WardrobeManager>.Instance.GetCustomizableItem<CustomizableItem>(dressConfig.ItemId));

            // Add default CustomSets
            foreach (CustomizableItemConfig customSetConfig in ManagerBase<WardrobeManager>.Instance.customizableItemSetCollection.DefaultCustomSets)
                itemList.Add(ManagerBase<WardrobeManager>.Instance.GetCustomizableItem<CustomizableItem>(customSetConfig.ItemId));

            // Add bodyparts
            itemList.AddRange(ManagerBase<WardrobeManager>.Instance.GetRandomBodyPartList().ConvertAll<CustomizableItem>(bp => bp));
        }

        // Validate item list
        itemList = CharacterValidator.ValidateCustomItemList(itemList);
        // RegenerateCharacter validates the list again, and CheckUnboughtCharacterParts then marks
        // each new part Bought or Tried.
        yield return RegenerateCharacter(itemList, null);

        // Refresh selecions
        yield return CheckUnboughtCharacterParts();
    }

    /// <summary>
    /// Refreshs the evlevo.
    /// </summary>
    /// <returns>The evlevo.</returns>
    [ContextMenu("RefreshEvlevo")]
    public IEnumerator RefreshEvlevo()
    {
        // Stored CharacterParts data takes priority. Without it, the character is rebuilt from the
        // wardrobe's currently active dresses, custom sets and body parts.
        FluxCharacterPartsData fluxData = FluxCore.DataGenerator.DataManager.Instance.GetFluxData<FluxCharacterPartsData>("CharacterParts");
        if (fluxData == null)
        {
            var cItemList = new List<CustomizableItem>();
            // Add dresses
            cItemList.AddRange(ManagerBase<WardrobeManager>.Instance.GetCurrentActiveDresses().ConvertAll<CustomizableItem>(d => d));
            // Add custom sets
            cItemList.AddRange(ManagerBase<WardrobeManager>.Instance.GetCurrentActiveCustomSets().ConvertAll<CustomizableItem>(cs => cs));
            // Add body parts
            cItemList.AddRange(ManagerBase<WardrobeManager>.Instance.GetCurrentActiveBodyParts().ConvertAll<CustomizableItem>(bp => bp));
            yield return RegenerateCharacter(CharacterValidator.ValidateCustomItemList(cItemList), null);
        }
        else
            yield return RegenerateCharacter(fluxData);
    }

    /// <summary>
    /// Resets the character.
    /// </summary>
    /// <returns>The character.</returns>
    public IEnumerator ResetCharacter()
    {
        // For the base character, items are gathered from charConfig before ResetConfig empties
        // it. Active wardrobe elements are then deactivated and added without duplicate ids. After
        // one frame, defaults load, the character rebuilds, bought states are rechecked, and each
        // gathered item is deselected.
        isReady = false;

        var deselectList = new List<CustomizableItem>();

        // Adding items to deactivation list first
        if (isBaseCharacter)
        {
            foreach (CharacterPart cp in charConfig.partList)
            {
                deselectList.Add(ManagerBase<WardrobeManager>.Instance.GetCustomizableItem<CustomizableItem>(cp.PartName));
            }
            deselectList.Add(ManagerBase<WardrobeManager>.Instance.GetCustomizableItem<CustomizableItem>(charConfig.skinCharPart.PartName));
        }

        charConfig.ResetConfig();

        if (isBaseCharacter)
        {
            // Reset Wardrobe
            foreach (WardrobeElement we in ManagerBase<WardrobeManager>.Instance.wardrobe.ItemList)
            {
                if (we.IsActive)
                {
                    ManagerBase<WardrobeManager>.Instance.wardrobe.DeactivateWardrobeElement(we);
                    // Add to deactivation list if doesn't exist before
                    if(deselectList.Find(d => d.ItemInfo.Id == we.CustomizableItem.ItemInfo.Id) == null)
                        deselectList.Add(we.CustomizableItem);
                }
            }
        }

        // Lets one frame pass between the wardrobe reset and the rebuild.
        yield return new WaitForEndOfFrame();

        if (isBaseCharacter)
        {
            ManagerBase<WardrobeManager>.Instance.LoadDefaults();
            yield return RefreshEvlevo();
            yield return CheckUnboughtCharacterParts();

            // Deselect current wardrobe items
            foreach (CustomizableItem cItem in deselectList)
                NotifySelection(cItem, false);
        }
        else
        {
            // A non-base character is rebuilt from the wardrobe's default items; ids with no
            // matching item are skipped.
            var defaultConfigList = ManagerBase<WardrobeManager>.Instance.GetDefaultItems();
            List<CustomizableItem> itemList = new List<CustomizableItem>();
            foreach (var config in defaultConfigList)
            {
                var customizableItem = ManagerBase<WardrobeManager>.Instance.GetCustomizableItem<CustomizableItem>(config.ItemId);
                if (customizableItem != null)
                    itemList.Add(customizableItem);
            }

            yield return RegenerateCharacter(itemList, null);
        }

        // Update lastSavedConfig to see what is changed after last reset
        UpdateLastSavedConfig(false, true);
        isReady = true;
    }

    /// <summary>
    /// Rebuilds from the snapshot's part names plus its skin, waits half a second, then syncs,
    /// which marks the restored parts Bought and pushes the config to the manager.
    /// </summary>
    public IEnumerator ReturnToLastConfig(Action callback)
    {
        var itemList = new List<CustomizableItem>();
        foreach (CharacterPart part in lastSavedCharConfig.partList)
        {
            itemList.Add(ManagerBase<WardrobeManager>.Instance.GetCustomizableItem<CustomizableItem>(part.PartName));
        }
        itemList.Add(ManagerBase<WardrobeManager>.Instance.GetCustomizableItem<CustomizableItem>(lastSavedCharConfig.skinCharPart.PartName));
        yield return RegenerateCharacter(itemList);
        yield return new WaitForSeconds(0.5f);

        SyncCharacterWithWardrobe();

        if (callback != null)
            callback();
    }

    /// <summary>
    /// Gets the type of the character part controller by.
    /// </summary>
    /// <returns>The character part controller by type.</returns>
    /// <param name="cItem">C item.</param>
    private CharacterPartController GetCharacterPartController(CustomizableItem cItem)
    {
        // Lookups return the first controller whose item id or name matches, or null.
        return GetCharacterPartController(cItem.ItemInfo.Id);
    }

    /// <summary>
    /// Gets the type of the character part controller by.
    /// </summary>
    /// <returns>The character part controller by type.</returns>
    /// <param name="itemId">Item id.</param>
    private CharacterPartController GetCharacterPartController(int itemId)
    {
        return partControllerList.Find(pc => pc.charPart.itemBase.ItemInfo.Id == itemId);
    }

    /// <summary>
    /// Gets the character part controller.
    /// </summary>
    /// <returns>The character part controller.</returns>
    /// <param name="itemName">Item name.</param>
    private CharacterPartController GetCharacterPartController(string itemName)
    {
        return partControllerList.Find(pc => pc.charPart.itemBase.ItemInfo.Name == itemName);
    }

    /// <summary>
    /// Marks parts Bought only locally; SyncCharacterWithWardrobe is the step that passes the
    /// config to the manager.
    /// </summary>
    public void BuyUnboughts()
    {
        foreach (CharacterPartController partController in partControllerList)
        {
            if (partController.state != CharacterPartState.Inactive)
                partController.state = CharacterPartState.Bought;
        }

        // Also buy skin
        skinPartController.state = CharacterPartState.Bought;
    }

    public void ClearInactives()
    {
        // Inactive controllers are collected first because RemoveCharacterPartList changes
        // partControllerList.
        var removeList = new List<CharacterPartController>();
        foreach (CharacterPartController partController in partControllerList)
        {
            if (partController.state == CharacterPartState.Inactive)
                removeList.Add(partController);
        }

        RemoveCharacterPartList(removeList);
    }

    public bool DoesCustomizableItemOnCharacter(CustomizableItem cItem)
    {
        // True when the item's name matches any part name or the skin's name; a null item gives
        // false.
        return (cItem != null && (charConfig.partList.Find(p => p.PartName == cItem.ItemInfo.Name) != null || charConfig.skinCharPart.PartName == cItem.ItemInfo.Name));
    }

    public bool IsReady()
    {
        // With no controllers, only the flag decides the result.
        return isReady && partControllerList.TrueForAll(CheckPartController);
    }

    public bool IsSkinType(CustomizableItem cItem)
    {
        if (cItem == null)
            return false;
        return cItem.IsTypeOf(BodyPartType.Skin);
    }

    public bool IsUnsavedItemExists()
    {
        // Any difference from the snapshot counts as unsaved, including removals.
        return !charConfig.IsEqual(lastSavedCharConfig);
    }

    public void SyncCharacterWithWardrobe()
    {
        // Order matters: inactive parts are destroyed, the rest are marked Bought, the config goes
        // to the manager, and then the snapshot is taken including those parts.
        ClearInactives();
        BuyUnboughts();
        ManagerBase<WardrobeManager>.Instance.SyncCharacter(charConfig);
        UpdateLastSavedConfig(true, false);
    }

    public void UpdateLastSavedConfig(bool includeUnboughts=false, bool clearAll=false)
    {
        lastSavedCharConfig.Copy(partControllerList, skinPartController, includeUnboughts, clearAll);
    }

    /// <summary>
    /// Checks if owner part controller is ready
    /// </summary>
    /// <returns><c>true</c>, if owner part controller is ready <c>false</c> otherwise.</returns>
    /// <param name="pc">Part Controller</param>
    private bool CheckPartController(CharacterPartController pc)
    {
        // Inactive controllers never block readiness. An active one needs both itself and the skin
        // controller ready, so without a skin controller any active part makes IsReady false.
        return pc.state == CharacterPartState.Inactive || (pc.IsReady() && skinPartController != null && skinPartController.IsReady());
    }

    /// <summary>
    /// Activates the multi color item.
    /// </summary>
    /// <param name="cItem">C item.</param>
    /// <param name="multiColor">Multi color.</param>
    public void ActivateMultiColor(CustomizableItem cItem, MultiColorDetail multiColor)
    {
        // For a set, the color goes on the set's own controller and then on each sub-item's
        // controller. With AffectOnlyBody, only Body-dress sub-parts are recolored.
        CharacterPartController partController = GetCharacterPartController(cItem);
        if (cItem.IsTypeOf(CustomizableItemType.CustomizableItemSet))
        {
            partController.ActivateMultiColor(multiColor);
            CustomizableItemSet cItemSet = cItem.ConvertItem<CustomizableItemSet>();
            foreach(int itemId in cItemSet.ItemList)
            {
                partController = GetCharacterPartController(itemId);
                if (!cItemSet.AffectOnlyBody || partController.charPart.IsTypeOf(DressType.Body))
                    partController.ActivateMultiColor(multiColor, true);
            }
        }
        else
        {
            partController.ActivateMultiColor(multiColor);
        }
    }

    /// <summary>
    /// Central selection step, where lastActiveItem is the item of the same type already in
    /// charConfig. With no such item, it simply activates. With a different id, a set swap
    /// deactivates the old set, activates the new one, and flips the old set's sub-parts to the
    /// opposite of activate. Other items are activated first, then the old one is removed, except
    /// for skins, which ChangeSkin replaces. With the same id, it goes straight to the set handling
    /// below.
    /// </summary>
    public IEnumerator ActivateItem(CustomizableItem cItem, ColorType colorSelection = ColorType.None, bool activate = true, Action callback = null, bool checkMaxLimit = false)
    {
        RemoveInactiveParts(checkMaxLimit);

        CustomizableItem lastActiveItem = charConfig.GetActiveCustomizableItemForType(cItem);

        if (lastActiveItem == null)
            yield return ActivateCustomizableItem(cItem, colorSelection, activate);
        else if (lastActiveItem.ItemInfo.Id != cItem.ItemInfo.Id)
        {
            if (cItem.IsTypeOf(CustomizableItemType.CustomizableItemSet))
            {
                yield return DeActivateCustomizableItem(lastActiveItem);
                yield return ActivateCustomizableItem(cItem);

                foreach (int itemId in lastActiveItem.ConvertItem<CustomizableItemSet>().ItemList)
                    GetCharacterPartController(itemId).ActivateItem(!activate);
            }
            else
            {
                yield return ActivateCustomizableItem(cItem, colorSelection);

                if (!cItem.IsTypeOf(BodyPartType.Skin))
                    yield return DeActivateCustomizableItem(lastActiveItem);
            }
        }

        // For sets, each sub-item controller is set to activate, and any multi-color choice
        // matching colorSelection is applied afterwards.
        if (cItem.ItemType == CustomizableItemType.CustomizableItemSet)
        {
            foreach (int itemId in cItem.ConvertItem<CustomizableItemSet>().ItemList)
                GetCharacterPartController(itemId).ActivateItem(activate);

            if (cItem.IsMultiColorItem())
            {
                var mc = cItem.GetMultiColorDetail(colorSelection);
                if (mc != null)
                    ActivateMultiColor(cItem, mc);
            }
        }

        if (callback != null)
            callback();
    }

    public IEnumerator DeactivateItem(CustomizableItem cItem, Action callback = null)
    {
        // Rather than only removing the item, it prefers reselecting, through the wardrobe, the
        // snapshot's item of the same type. If there is none, it selects the type's default;
        // failing both, it removes the item. For example, deselecting hat B when the snapshot held
        // hat A selects A.
        CustomizableItem lastActiveItem = lastSavedCharConfig.GetActiveCustomizableItemForType(cItem);
        CustomizableItemConfig config = ManagerBase<WardrobeManager>.Instance.GetDefaultCustomizableItemForType(cItem);
        if (lastActiveItem != null && lastActiveItem.ItemInfo.Id != cItem.ItemInfo.Id)
        {
            NotifySelection(lastActiveItem);
        }
        else if (config != null)
        {
            var defaultCItem = ManagerBase<WardrobeManager>.Instance.GetCustomizableItem<CustomizableItem>(config.ItemId);
            NotifySelection(defaultCItem);
        }
        else
            yield return DeActivateCustomizableItem(cItem);

        if (callback != null)
            callback();
    }


    /// <summary>
    /// Activates the customizable item.
    /// </summary>
    /// <returns>The customizable item.</returns>
    /// <param name="cItem">C item.</param>
    private IEnumerator ActivateCustomizableItem(CustomizableItem cItem, ColorType colorSelection = ColorType.None, bool activate = true)
    {
        // For a set, each sub-item starts in parallel (missing ones are logged). The loop polls
        // every frame until all sub-item controllers are ready, then adds or removes the set's own
        // part. With activate false, the sub-items are also removed.
        if (cItem.IsTypeOf(CustomizableItemType.CustomizableItemSet))
        {
            foreach (int itemId in (cItem as CustomizableItemSet).ItemList)
            {
                CustomizableItem subItem = ManagerBase<WardrobeManager>.Instance.GetCustomizableItem<CustomizableItem>(itemId);
                if (subItem != null)
                    StartCoroutine(ActivateCustomizableItem(subItem, ColorType.None, activate));
                else
                    LogManager.Instance.logError("SubItem is null");
            }

            while (true)
            {
                bool isSetReady = true;
                foreach (int itemId in (cItem as CustomizableItemSet).ItemList)
                {
                    var partController = GetCharacterPartController(itemId);
                    if (partController == null || !partController.IsReady())
                    {
                        isSetReady = false;
                        break;
                    }
                }

                if (isSetReady)
                    break;

                yield return new WaitForEndOfFrame();
            }
        }
        yield return AddRemoveCharacterPart(cItem, colorSelection, activate);
    }

    private IEnumerator AddRemoveCharacterPart(CustomizableItem cItem, ColorType colorSelection = ColorType.None, bool add = true)
    {
        // add picks between AddCharacterPart and RemoveCharacterPart; removing a skin reverts to
        // the default skin.
        if (add)
            yield return AddCharacterPart(cItem, colorSelection);
        else
            yield return RemoveCharacterPart(cItem);
    }

    /// <summary>
    /// DeActivates the type of the customizable item.
    /// </summary>
    /// <returns>The customizable item.</returns>
    /// <param name="cItem">C item.</param>
    private IEnumerator DeActivateCustomizableItem(CustomizableItem cItem)
    {
        // Deactivation reuses the activation path with activate set to false.
        yield return ActivateCustomizableItem(cItem, ColorType.None, false);
    }

    /// <summary>
    /// Notifies the selection for given wardrobeElement
    /// </summary>
    /// <param name="selectedItem">Selected item.</param>
    /// <param name="select">If set to <c>true</c> select.</param>
    private void NotifySelection(CustomizableItem selectedItem, bool select = true)
    {
        // Only the base character forwards selections to the wardrobe manager, which can in turn
        // call back into the handlers above.
        if (isBaseCharacter)
        {
            if (select)
                ManagerBase<WardrobeManager>.Instance.SelectCustomizableItem(selectedItem);
            else
                ManagerBase<WardrobeManager>.Instance.DeselectCustomizableItem(selectedItem, true);
        }
    }

    /// <summary>
    /// Names with no animatable item are skipped. The rest start in parallel, and the callback runs
    /// once the whole character is ready.
    /// </summary>
    public IEnumerator ActivateAnimatableItems(List<string> itemList, Action callback)
    {

        foreach(string animatableItemName in itemList)
        {
            var item = ManagerBase<CharacterManager>.Instance.animItemCollection.GetAnimatableItem(animatableItemName);
            if (item != null) {
            StartCoroutine(ActivateCustomizableItem(item));
            }
        }
        yield return new WaitUntil(() => IsReady());

        if (callback != null)
            callback();
    }

    public void DeactivateAllAnimatableItems()
    {
        // Controllers whose item's general type is AnimatableItem are collected first, then
        // destroyed together.
        var removeList = new List<CharacterPartController>();
        foreach (CharacterPartController partController in partControllerList)
        {
            if (partController.charPart.itemBase.ItemInfo.Type == GeneralItemType.AnimatableItem)
                removeList.Add(partController);
        }

        RemoveCharacterPartList(removeList);
    }

    /// <summary>
    /// Editor menu commands that start the matching coroutines on this component.
    /// </summary>
    [ContextMenu("Randomize Character")]
    private void ContextRandomizeCharacter()
    {
        StartCoroutine(RandomizeCharacter(false, null, null, GenderType.Male));
    }

    [ContextMenu("Reset Character")]
    private void ContextResetCharacter()
    {
        StartCoroutine(ResetCharacter());
    }

    [ContextMenu("Validate Character")]
    private void ContextValidateCharacter()
    {
        // Runs the validator over the current part names plus the skin name, without applying its
        // result to the character.
        var cItemList = new List<string>();
        foreach (CharacterPart cp in charConfig.partList)
        {
            cItemList.Add(cp.PartName);
        }
        cItemList.Add(charConfig.skinCharPart.PartName);

        CharacterValidator.ValidateCustomItemList(cItemList);
    }

    [ContextMenu("Instantiate Copy Character")]
    private void InstantiateCopy()
    {
        // The clone is a separate character whose own Start runs and builds its own lists.
        Instantiate(gameObject);
    }
}
