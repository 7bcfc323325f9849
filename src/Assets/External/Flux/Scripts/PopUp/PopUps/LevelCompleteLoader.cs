/*
 * Fills a scrolling level-complete popup with one entry per reward and per decoration, dress and
 * body part, then fits or scrolls the list. Start runs Init, finds the child UIGrid with its
 * scroll view and panel, and waits a frame. It then loads rewards first and items in the order
 * decorations, dresses, body parts, which sets the order of entries in the grid. Each loader
 * spawns pooled prefabs (mid-level variants when IsMidLevel is set), counts successful entries in
 * itemCount and keeps them in recycleList, which OnDestroy hands back to the pool. UpdateGrid then
 * uses itemCount to remove, shrink or re-scroll the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FluxCore;
using com.calnero.managers.rewardManager;
using Object = System.Object;
using UnityEngine;

public class LevelCompleteLoader : BaseUI
{	
	#region Public Members
	
	public UISprite Background;
	/// <summary>
	/// -1 turns the shrink path in UpdateGrid off; otherwise a list with fewer entries than this is
	/// narrowed to fit them.
	/// </summary>
	public int SoftLimit = -1;
	
	public List<BodyPart> BodyParts;
	public List<Decoration> Decorations;
	public List<Dress> Dresses;
    public List<RewardData> Rewards;

    /// <summary>
    /// Picks the mid-level prefabs and turns off the download warning for unlocked items.
    /// </summary>
    public bool IsMidLevel;
	
	#endregion
	
	#region Private Members
	
	/// <summary>
	/// Shared across every LoadItem call, so after Start it holds the last item entry loaded;
	/// rewards never set it.
	/// </summary>
	private UnlockedItemUI _lastItemUi;	
	private UIGrid _parentGrid;
    private UIPanel selfPanel;
    private UIScrollView selfScrollView;
    
    /// <summary>
    /// Counts only entries whose setup finished without an exception, since failed ones are
    /// destroyed before this is incremented.
    /// </summary>
    private int itemCount;
    private readonly List<GameObject> recycleList = new List<GameObject>();
	
	#endregion
	
	#region Private Methods	

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Every entry that loaded successfully goes back to the pool here, prepared first with
        // PrepareForPool.
        for (int i = 0; i < recycleList.Count; i++)
        {
            recycleList[i].PrepareForPool();
            ObjectPool.Recycle(recycleList[i]);
        }
    }

	private void LoadItem<T>(List<T> itemList) where T : ItemBase
	{   
		if (itemList == null || itemList.Count == 0)
		{
			return;
		}
				
		// Loaded once per list and spawned for every item in it.
		var resource = Resources.Load<GameObject>(IsMidLevel ? "Prefabs/PopUpParts/LevelCompletePopUp/MidLevelLockedItem" : "Prefabs/PopUpParts/LevelCompletePopUp/LevelCompleteUnlockedItem");
		
		string type = typeof(T).FullName;
		
		var isDownloadRequired = !IsMidLevel && AssetBundleManager.Instance.ShouldShowDownloadWarning();

		foreach (var item in itemList)
		{
            // If ObjectPool.Spawn returns null, an entry is built by MenuPrefabs.UnlockedItem on
            // the grid instead.
            GameObject instance = ObjectPool.Spawn(resource) ?? MenuPrefabs.UnlockedItem(_parentGrid.gameObject); 

            try
            {						
				Util.SetUiParent(instance, _parentGrid.gameObject);    
				// The type's full name and the item id joined by an underscore, so entries of
				// different item types with the same id keep distinct names.
				instance.name = type + "_" + item.ItemInfo.Id;
				_lastItemUi = instance.GetComponent<UnlockedItemUI>();
				// Reset runs before the flags and item are set, because the instance may come from
				// the pool.
				_lastItemUi.ResetInformation();
				_lastItemUi.isDownloadRequired = isDownloadRequired;
				_lastItemUi.SetUnlockedItem(item, IsMidLevel);
                recycleList.Add(instance);
                itemCount++;
            }
            catch (Exception)
            {
                // Any failure during setup, such as a missing UnlockedItemUI, destroys this entry
                // and logs the current level. The loop goes on with the next item, and the failed
                // entry is neither counted nor recycled.
                GameObject.DestroyImmediate(instance);
                LogManager.Instance.logError("ItemData is invalid at level :" + LevelManager.Instance.Level, LogPriority.HIGH, type: "LevelCompleteLoader");
            }
		}
	}

    private void LoadRewards(List<RewardData> rewardList)
    {        
        if (rewardList == null || rewardList.Count == 0)
		{
			return;
		}

        var resource = Resources.Load<GameObject>("Prefabs/PopUpParts/LevelCompletePopUp/" + (IsMidLevel ? "MidLevelCompleteReward" : "LevelCompleteReward"));

        foreach (var reward in rewardList)
        {
            // Unlike LoadItem, a missing prefab falls back to a bare child of the grid, and
            // AddMissingComponent then gives it a RewardUI.
            GameObject instance = resource != null ? ObjectPool.Spawn(resource) : NGUITools.AddChild(_parentGrid.gameObject); 

            try
            {						
				Util.SetUiParent(instance, _parentGrid.gameObject);    
				instance.name = "Reward_" + reward.Type;
                RewardUI rewardUI = NGUITools.AddMissingComponent<RewardUI>(instance);
                rewardUI.rewardInfo = reward;
                rewardUI.ResetInformation();
                recycleList.Add(instance); 
                itemCount++;
            }
            catch (Exception)
            {
                GameObject.DestroyImmediate(instance);
                LogManager.Instance.logError("RewardData is invalid at level :" + LevelManager.Instance.Level, LogPriority.HIGH, type: "LevelCompleteLoader");
            }
        }
    }

	private IEnumerator Start()
	{
        Init();
		_parentGrid = this.GetComponentInChildren<UIGrid>();

        if (_parentGrid == null)
        {
            LogManager.Instance.logError("Parent Grid is null", type: "LevelCompleteLoader");
            // Without a grid nothing is loaded and UpdateGrid never starts.
            yield break;
        }

        selfScrollView = _parentGrid.GetComponentInParent<UIScrollView>();
        selfPanel = selfScrollView.GetComponent<UIPanel>();
        yield return new WaitForEndOfFrame();

        LoadRewards(Rewards);
		LoadItem(Decorations);
		LoadItem(Dresses);
		LoadItem(BodyParts);
		
        // Rewards load before items, so this is the final entry in the grid when any item loaded.
        // It is the last body part, else the last dress, else the last decoration, and its divider
        // is hidden because nothing follows it.
        if (_lastItemUi != null)
        {
            _lastItemUi.SetDividerStatus(false);
        }
        _parentGrid.Reposition();
        StartCoroutine(UpdateGrid());
	}

    private IEnumerator UpdateGrid()
    {
        // With no successful entries, the whole scroll view is removed.
        if (itemCount == 0)
        {
            GameObject.Destroy(selfScrollView.gameObject);
            yield break;
        }

        // Example: SoftLimit 5, itemCount 3, cellWidth 100 and clipSoftness.x 4 give a panel width
        // of 3*100 + 16 = 316.
        if (SoftLimit != -1 && itemCount < SoftLimit)
        {
            selfPanel.transform.localPosition = Vector3.zero;
            selfPanel.SetRect(0, 0, itemCount * _parentGrid.cellWidth + 4 * selfPanel.clipSoftness.x, selfPanel.height);
            _parentGrid.transform.SetLocalPositionX(0);
            _parentGrid.Reposition();
            selfScrollView.ResetPosition();

            if (Background != null)
            {
                // Integer arithmetic divides before it multiplies. A width of 502 with SoftLimit 5
                // and 3 items gives 502/5 = 100, then 300.
                Background.width = Background.width / SoftLimit * itemCount;
            }
        }
        else
        {
            // The grid is hidden for a quarter second and reactivated, then its bounds are
            // recalculated. It is placed two panel widths to the right, and RestrictWithinBounds
            // brings it back into the panel's bounds.
            _parentGrid.gameObject.SetActive(false);
            yield return new WaitForSeconds(0.25f);
            _parentGrid.gameObject.SetActive(true);

            selfScrollView.InvalidateBounds();
            _parentGrid.transform.SetLocalPositionX(selfPanel.width * 2);
            selfScrollView.ResetPosition();
            selfScrollView.RestrictWithinBounds(false);
        }
    }
	
	#endregion
}
