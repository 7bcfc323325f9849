/*
 * Spawns one BoosterUI per collectible recipe under a child InactiveGameObjectStorage, optionally
 * sorted by energy, then starts the child scroll view's dynamic display. RecycleAllBoosters
 * returns the spawned objects to the pool.
 */
using System.Collections.Generic;
using System.Linq;
using com.calnero.xml;
using FluxCore;
using UnityEngine;

public class BoosterUICreator : MonoBehaviour
{
    public List<GameObject> createdBoosters = new List<GameObject>();

    public GameObject BoosterTemplate;
    public string FeatureRelatedType;

    public void RecycleAllBoosters()
    {
        foreach (var createdBooster in createdBoosters)
        {
            createdBooster.PrepareForPool();
        }

        // Clearing keeps a later call from recycling the same objects twice.
        createdBoosters.Clear();
    }

    /// <summary>
    /// Sorts by the first Energy reward's value, highest first, and a recipe with none counts as 0.
    /// E.g. a=30, b=50: 50.CompareTo(30) is positive, so b comes first. Every produced collectible
    /// needs a UseAction.
    /// </summary>
    static int SortByEnergy(CollectibleRecipe aRecipe, CollectibleRecipe bRecipe)
    {
        var aEnergy = aRecipe.ProducedCollectible.UseAction.Rewards.Find(r => r.Type == (int)RewardType.Energy);
        var bEnergy = bRecipe.ProducedCollectible.UseAction.Rewards.Find(r => r.Type == (int)RewardType.Energy);
        var aValue = aEnergy != null ? aEnergy.Value : 0;
        var bValue = bEnergy != null ? bEnergy.Value : 0;

        return bValue.CompareTo(aValue);
    }

    private void OnEnable()
    {
        LogManager.Instance.logAction(2402010);
    }

    private void Start()
    {
        var hibernateStorage = GetComponentInChildren<InactiveGameObjectStorage>();
        // ToList copies the collection, so sorting never reorders the manager's own list. Any
        // FeatureRelatedType other than "Energy" keeps the collection order.
        var recipes = ManagerBase<CollectibleItemManager>.Instance.GetCollectibleRecipeCollection().collectibleRecipesList.ToList();

        switch (FeatureRelatedType)
        {
            case "Energy":
                recipes.Sort(SortByEnergy);
                break;
        }

        for (var i = 0; i < recipes.Count; i++)
        {
            var boosterObject = BoosterTemplate.SpawnUi(hibernateStorage.gameObject);
            var boosterUI = boosterObject.GetComponent<BoosterUI>();

            // The recipe is assigned before ResetInformation, which logs and returns without one.
            boosterUI.targetRecipe = recipes[i];
            hibernateStorage.registerGameObject(boosterObject);
            boosterUI.ResetInformation();

            createdBoosters.Add(boosterObject);
        }

        // The displayer is initialized only after every booster is registered in the storage.
        GetComponentInChildren<ScrollViewDynamicDisplayer>().Initialize();
    }
}
