/*
 * Runs the seed selection panel: on Start it fills a grid with one button per seed entity, ordered
 * by the DevelopmentSpeed skill each seed requires, and afterwards slides in and out by playing
 * its TweenPosition forwards or in reverse. It also holds the single farm plot a chosen seed is
 * meant for; setTargetFarmPlot refuses a new plot while one is held, so releaseTargetFarmPlot has
 * to be called between targets.
 */
using System.Collections.Generic;
using FluxCore;
using UnityEngine;

public class FarmSeedSelectionPanel : MonoBehaviour
{
    // Inspector
    [SerializeField]
    private TweenPosition tweenPosition;
    [SerializeField]
    private UIGrid targetGrid;

    // Props
    private FarmEntityIngamePlot targetFarmPlot;
    private GameObject seedButtonTemplate;

    // Singleton
    public static FarmSeedSelectionPanel Instance
    {
        get; private set;
    }

    // Unity functions
    private void Start()
    {
        if(Instance != null)
        {
            LogManager.Instance.logError("Multiple instances of FarmSeedSelectionPanel");
            return;
        }

        Instance = this;

        if(tweenPosition == null)
        {
            tweenPosition = GetComponentInChildren<TweenPosition>();
        }

        if(targetGrid == null)
        {
            targetGrid = GetComponentInChildren<UIGrid>();
        }

        // Load Template
        seedButtonTemplate = Resources.Load<GameObject>("Prefabs/Menu/Farm/UI/SeedButton");

        // Fill
        List<FarmEntityBase> seedList = ManagerBase<FarmManager>.Instance.getFarmEntities(FarmEntityType.Seed);
        // Ascending order: seeds needing skill 3, 1 and 2 come out as 1, 2, 3, so the lowest
        // requirement gets the first button.
        seedList.Sort((FarmEntityBase x, FarmEntityBase y) =>
        {
            return x.ItemInfo.GetRequiredSkill(SkillType.DevelopmentSpeed).CompareTo
                   (y.ItemInfo.GetRequiredSkill(SkillType.DevelopmentSpeed));
        });

        foreach(FarmEntityProducer farmProducer in seedList)
        {
            // Without the prefab an empty child is added, and AddMissingComponent still gives it
            // the button script.
            GameObject newButton = seedButtonTemplate != null ? NGUITools.AddChild(targetGrid.gameObject, seedButtonTemplate) : NGUITools.AddChild(targetGrid.gameObject);
            NGUITools.AddMissingComponent<FarmSeedSelectionButtonUI>(newButton).TargetSeed = farmProducer;
        }
    }

    private void OnDestroy()
    {
        Instance = null;
    }

    // Show and hide
    public void showSeedSelectionPanel()
    {
        if(tweenPosition == null)
        {
            LogManager.Instance.logError("Can't show panel. TweenPosition is null");
            return;
        }

        tweenPosition.PlayForward();
    }

    public void hideSeedSelectionPanel()
    {
        if(tweenPosition == null)
        {
            LogManager.Instance.logError("Can't show panel. TweenPosition is null");
            return;
        }

        tweenPosition.PlayReverse();
    }

    public void setTargetFarmPlot(FarmEntityIngamePlot newTargetFarmPlot)
    {
        if(newTargetFarmPlot == null)
        {
            LogManager.Instance.logError("Provided new target farm plot is null");
            return;
        }

        // A second plot is rejected with an error naming the held plot, and the held plot stays
        // the target.
        if(targetFarmPlot != null)
        {
            LogManager.Instance.logError(FluxUtils.stringArrayToString(new string[]{
                "Can't TargetFarmPlot. There is already a FarmPlot as target: ",
                targetFarmPlot.name}));

            return;
        }

        targetFarmPlot = newTargetFarmPlot;
    }

    public FarmEntityIngamePlot getTargetFarmPlot()
    {
        return targetFarmPlot;
    }

    public void releaseTargetFarmPlot()
    {
        // Releasing with no plot held only logs an error and changes nothing.
        if(targetFarmPlot == null)
        {
            LogManager.Instance.logError("Target FarmPlot is already released");
            return;
        }

        targetFarmPlot = null;
    }
}
