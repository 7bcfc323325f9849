/*
 * Lets the user pick a wardrobe item on the character and reduce its mesh vertex count with a
 * slider, storing the chosen ratio under the item's name. Wardrobe selection and deselection
 * events arrive through the subscriber methods. A selection waits until the character is ready,
 * then focuses the matching part controller, loads or creates the item's stored ratio and moves
 * the slider to it. ApplyButtonClicked starts OptimizeRoutine, which simplifies a copy of the
 * part's mesh, swaps the copy in and saves the ratio. IsOptimizing, saveNextMesh and the focused
 * item and controller are state shared by these steps and the Progress callback.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class StyleShopMeshCompressionUI : BaseUI, ICustomizableItemSubscriber
{
    /// <summary>
    /// The focused item and its controller are set together in the deferred selection action and
    /// cleared together on deselection.
    /// </summary>
    private CustomizableItem focusedCustomizableItem;
    private CharacterPartController focusedCharacterPartController;

    [SerializeField]
    private UILabel focusedItemNameLabel;

    [SerializeField]
    private UILabel ratioLabel;

    [SerializeField]
    private GameObject sliderRoot;

    /// <summary>
    /// Set when a run starts, and cleared by Progress once the reported progress reaches 1, or when
    /// a new selection or a deselection stops all coroutines.
    /// </summary>
    private bool IsOptimizing = false;

    private CustomizableItemCompressionData.Collection customizableItemCompressionDataCollection = null;

    //SLIDER UI IS ACTIVE OR NOT
    bool isActive = false;

    //CONSTANTS
    public const string CustomizableItemModelFolderPath = "Assets/ExternalAssets/Art/3D/Character/Models/CustomizableItems/";
    public const string CustomizableItemOptimizedModelFolderName = "Optimized";
    public const string CustomizableItemOptimizedModelFolderPath = "Assets/ExternalAssets/Art/3D/Character/Models/CustomizableItems/" + CustomizableItemOptimizedModelFolderName + "/";

    public void Subscribe()
    {
        // Only the selection and deselection events are requested, so these are the wardrobe
        // callbacks this panel relies on.
        ManagerBase<WardrobeManager>.Instance.AddDelegate((ISubscriber)this, new List<WardrobeEventType> { WardrobeEventType.CustomizableItemSelected, WardrobeEventType.CustomizableItemDeselected });
    }

    public void CancelSubscription()
    {
        // The manager is checked first, so a subscription is removed only while the manager is
        // still active.
        if (ManagerBase<WardrobeManager>.IsManagerActive())
        {
            ManagerBase<WardrobeManager>.Instance.RemoveDelegate(this, new List<WardrobeEventType> { WardrobeEventType.CustomizableItemSelected, WardrobeEventType.CustomizableItemDeselected });
        }
    }
    public void CustomizableItemBought(CustomizableItem cItem)
    {

    }
    public void CustomizableItemDeselected(CustomizableItem cItem, bool onlyRefresh)
    {
        // onlyRefresh only adds a log line; the reset below runs either way.
        if (onlyRefresh)
        {
            Debug.Log("ONLY REFRESH");
        }

        if (allowedSubTypes.Contains(GetSubType(cItem)))
        {
            if (this.focusedCustomizableItem != null)
            {
                // Focus is matched by item name, so deselecting a different item of an allowed
                // type leaves the current focus untouched.
                if(this.focusedCustomizableItem.ItemInfo.Name == cItem.ItemInfo.Name)
                {
                    // This also stops any mesh computation, because that computation is started on
                    // this same component.
                    StopAllCoroutines();
                    IsOptimizing = false;
                    this.focusedCustomizableItem = null;
                    this.focusedCharacterPartController = null;
                    this.focusedItemNameLabel.text = "NO FOCUSED ITEM";
                }
            }
        }
    }
    public void ButtonClicked()
    {
        sliderRoot.SetActive(!sliderRoot.activeSelf);
        // isActive mirrors the slider root's visibility, so selections that happen while the
        // slider is hidden are ignored.
        isActive = sliderRoot.activeSelf;
    }
    public void CustomizableItemSelected(CustomizableItem cItem)
    {
        if(!isActive)
        {
            return;
        }

        if (allowedSubTypes.Contains(GetSubType(cItem)))
        {
            // Any pending wait or running optimisation from an earlier selection is stopped first,
            // so only the newest selection goes on to set the focus.
            StopAllCoroutines();
            IsOptimizing = false;

            System.Action a = new System.Action(() => 
            {
                this.focusedCustomizableItem = cItem;
                // The part controller is found by matching its item's name with the selected
                // item's name, and the first match wins.
                this.focusedCharacterPartController = ManagerBase<CharacterManager>.Instance.character.GetComponent<CharacterConfigController>().partControllerList.Find((CharacterPartController charPartController) =>
                {
                    return charPartController.charPart.itemBase.ItemInfo.Name == this.focusedCustomizableItem.ItemInfo.Name;
                });
                this.focusedItemNameLabel.text = this.focusedCustomizableItem.ItemInfo.Name;
                CustomizableItemCompressionData customizableItemCompressionData = customizableItemCompressionDataCollection.GetExactMatch(this.focusedCustomizableItem.ItemInfo.Name);

                if (customizableItemCompressionData == null)
                {
                    // An item with no stored entry starts at a vertex amount of 1, the full mesh,
                    // and the new entry is saved at once.
                    customizableItemCompressionData = new CustomizableItemCompressionData();
                    customizableItemCompressionData.customizableItemName = this.focusedCustomizableItem.ItemInfo.Name;
                    customizableItemCompressionData.vertexAmount = 1f;

                    customizableItemCompressionDataCollection.customizableItemCompressionDataList.Add(customizableItemCompressionData);

                    customizableItemCompressionDataCollection.Save("CustomizableItemCompressionDataCollection", null, null);
                }

                // The slider is searched for even when inactive, which also holds the stored ratio
                // that ApplyButtonClicked reads.
                this.GetComponentInChildren<UISlider>(true).value = customizableItemCompressionData.vertexAmount;

                // A part with no MeshSimplify yet gets the stored ratio applied at once.
                // saveNextMesh is cleared so that this first run does not write the same value
                // back.
                if (!(this.focusedCharacterPartController.GetComponent<MeshSimplify>() != null))
                {
                    saveNextMesh = false;
                    ApplyButtonClicked();
                }
            });
            StartCoroutine(WaitForCharacterReadyAndDoAction(a));

        }
    }
    public void ApplyButtonClicked()
    {
        if(this.focusedCharacterPartController != null)
        {
            // A second request while a run is in progress is rejected and only logged.
            if(IsOptimizing)
            {
                Debug.LogError("Optimization is in process");
            }
            else
            {
                IsOptimizing = true;
                StartCoroutine(OptimizeRoutine(this.GetComponentInChildren<UISlider>(true).value));
            }
        }
    }

    private readonly List<string> allowedSubTypes = new List<string> { 
        DressType.Foot.ToString(), 
        DressType.Glasses.ToString(),
        DressType.Hat.ToString(),
        BodyPartType.Brow.ToString(),
        BodyPartType.FacialHair.ToString(),
        BodyPartType.Hair.ToString(),
        BodyPartType.Nose.ToString(),
        BodyPartType.Ear.ToString(),
    };

    /// <summary>
    /// Returns the enum name of a Dress or BodyPart type, which is compared with the
    /// allowedSubTypes strings. Null or any other item type gives "NOTYPE", which that list does
    /// not contain.
    /// </summary>
    string GetSubType(CustomizableItem cItem)
    {
        if (cItem == null)
        { 
            return "NOTYPE";
        }

        if (cItem is Dress)
        { 
            return (cItem as Dress).Type.ToString();
        }
        else if (cItem is BodyPart)
        {
            return (cItem as BodyPart).Type.ToString();
        }

        return "NOTYPE";
    }
    /// <summary>
    /// Starts as true and is reset to true at the end of each completed run, so only the run
    /// started right after clearing it skips the save.
    /// </summary>
    private bool saveNextMesh = true;
    private IEnumerator OptimizeRoutine(float fAmount)
    {
        // The ratio is clamped to at least 0.01; a slider value of 0 becomes 0.01.
        fAmount = Math.Max(0.01f, fAmount);
        MeshSimplify meshSimplify = this.focusedCharacterPartController.GetComponent<MeshSimplify>();

        if (!meshSimplify)
        {
            // The first optimisation of a part adds MeshSimplify and computes its data before any
            // simplification.
            meshSimplify = this.focusedCharacterPartController.gameObject.AddComponent<MeshSimplify>();
            meshSimplify.ComputeData(false, null);
        }

        MeshFilter meshFilter = this.focusedCharacterPartController.GetComponent<MeshFilter>();
        SkinnedMeshRenderer skin = this.focusedCharacterPartController.GetComponent<SkinnedMeshRenderer>();

        meshSimplify.m_fVertexAmount = fAmount;
        if (meshSimplify)
        {
            if (meshFilter != null || skin != null)
            {
                Mesh newMesh = null;

                if (meshFilter != null)
                {
                    // The shared mesh is copied, and the simplified result is written into that
                    // copy rather than into the shared asset.
                    newMesh = Instantiate(meshFilter.sharedMesh);
                }
                else if (skin != null)
                {
                    newMesh = Instantiate(skin.sharedMesh);
                }
                if (meshSimplify.GetMeshSimplifier() != null)
                {
                    meshSimplify.GetMeshSimplifier().CoroutineEnded = false;

                    // The target count is the ratio times the original unique vertex count. For
                    // example, 0.5 × 1000 = 500 vertices.
                    this.StartCoroutine(meshSimplify.GetMeshSimplifier().ComputeMeshWithVertexCount(this.gameObject, newMesh, Mathf.RoundToInt(fAmount * meshSimplify.GetMeshSimplifier().GetOriginalMeshUniqueVertexCount()), meshSimplify.name, this.Progress));

                    // The computation runs as a separate coroutine; this loop checks its
                    // CoroutineEnded flag once per frame before using newMesh.
                    while (!meshSimplify.GetMeshSimplifier().CoroutineEnded)
                    {
                        yield return null;
                    }

                    if (meshFilter != null)
                    {
                        meshFilter.mesh = newMesh;
                    }
                    else if (skin != null)
                    {
                        skin.sharedMesh = newMesh;
                    }
                    meshSimplify.m_simplifiedMesh = newMesh;

                    // The ratio is saved under the focused item's name. That entry was created
                    // during selection, so GetExactMatch finds it.
                    if (this.focusedCustomizableItem != null && saveNextMesh)
                    {
                        //CHECK DATA
                        CustomizableItemCompressionData customizableItemCompressionData = customizableItemCompressionDataCollection.GetExactMatch(this.focusedCustomizableItem.ItemInfo.Name);
                        customizableItemCompressionData.vertexAmount = fAmount;
                        customizableItemCompressionDataCollection.Save("CustomizableItemCompressionDataCollection", null, null);
                    }
                    saveNextMesh = true;
                }                
            }
        }
    }

    private void Progress(string strTitle, string strMessage, float fT)
    {
        // Title and message are ignored; only reaching completion matters here.
        if (fT >= 1)
        {
            IsOptimizing = false;
        }
    }

    /// <summary>
    /// Takes the configuration controller once, checks IsReady every frame, and runs the action on
    /// the first frame it returns true.
    /// </summary>
    private IEnumerator WaitForCharacterReadyAndDoAction(System.Action anAction)
    {
        CharacterConfigController characterConfigController = ManagerBase<CharacterManager>.Instance.character.GetComponent<CharacterConfigController>();

        while(!characterConfigController.IsReady())
        {
            yield return null;
        } 

        anAction();
    }

    void Awake()
    {
        // The panel starts hidden. Unity runs Start only once the object is active, so the load in
        // Start waits for the first activation.
        gameObject.SetActive(false);
    }

    void Start()
    {
        this.Init();

        customizableItemCompressionDataCollection = CustomizableItemCompressionData.Collection.Load("CustomizableItemCompressionDataCollection");
        // The loaded collection is written straight back after loading.
        customizableItemCompressionDataCollection.Save("CustomizableItemCompressionDataCollection", null, null);
    }

    void Update()
    {
        if(isActive)
        {
            if (this.focusedCharacterPartController != null)
            {
                // Pressing LeftShift shows the original mesh and releasing it puts the simplified
                // one back, for a before-and-after comparison.
                if (Input.GetKeyDown(KeyCode.LeftShift) && this.focusedCharacterPartController.GetComponent<MeshSimplify>() != null)
                {
                    this.focusedCharacterPartController.GetComponent<MeshSimplify>().RestoreOriginalMesh(false, false);
                }
                else if (Input.GetKeyUp(KeyCode.LeftShift) && this.focusedCharacterPartController.GetComponent<MeshSimplify>() != null)
                {
                    this.focusedCharacterPartController.GetComponent<MeshSimplify>().AssignSimplifiedMesh(false);
                }
            }
        }
    }

    public void SliderValueChanged()
    {
        // Shows the slider value as a percentage cut to one decimal. For example, 0.4567 × 1000 =
        // 456.7, floored to 456, divided by 10 gives "%45.6".
        this.ratioLabel.text = "%" + (Mathf.Floor(GetComponentInChildren<UISlider>().value * 1000) / 10f).ToString();
    }
}
