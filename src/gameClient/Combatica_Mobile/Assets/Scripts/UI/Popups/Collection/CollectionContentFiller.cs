/*
 * Builds one pooled card per collectible item for a collection tab and places the cards under a
 * table. buildItemCards reads all items, narrows them with each entry of query in turn, and sorts
 * them. It then spawns and fills a CollectionInfoCardController for each item and records the card
 * in relatedCards, so RecycleAllItemCards can hand the cards back to the pool. OnEnable builds the
 * cards once. If an item change sets rebuildContent, the next enable recycles the cards and builds
 * them again.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using FluxCore;
using UnityEngine;

public class CollectionContentFiller : BaseUI, ICollectionSubscriber {
    public bool filledContentCorrectly;
    public GameObject ItemTemplate;
    public bool rebuildContent;
    /// <summary>
    /// Filters run in list order, and each one receives the list left by the one before it, so an
    /// item must pass all of them to be shown. An empty list shows every item.
    /// </summary>
    public List<System.Func<CollectibleItem, bool>> query = new List<System.Func<CollectibleItem, bool>>();
    public List<GameObject> relatedCards = new List<GameObject>();
    public UITable toAddTable;

    public void buildItemCards() {
        var allItems = ManagerBase<CollectibleItemManager>.Instance.GetAllItems();
        // Maps each item type id to whether that type is usable. ToDictionary throws on a repeated
        // id, and the lookup below throws for an item whose type is absent.
        var dictionaryTypeUseable  = ManagerBase<CollectibleItemManager>.Instance.GetAllItemTypes().ToDictionary(t => t.Id, t => t.Useable);

        if (query.Count > 0) {
            foreach (var q in query) {
                allItems = ManagerBase<CollectibleItemManager>.Instance.FilterItems(q, allItems);
            }
        }

        allItems.Sort();

        foreach (var anItem in allItems) {
            var cardFromPool = ObjectPool.Spawn(ItemTemplate);
            cardFromPool.transform.parent       = toAddTable.transform;
            cardFromPool.transform.localScale    = Vector3.one;
            cardFromPool.transform.localPosition = Vector3.zero;
            var playerItemQuantity =
                ManagerBase<CollectibleItemManager>.Instance.GetPlayerItemQuantity(anItem);

            var cardController           = cardFromPool.GetComponent<CollectionInfoCardController>();
            cardController.cItemInfo     = anItem;
            cardController.isUsable      = dictionaryTypeUseable[anItem.Type];
            cardController.ChangeCardLabelTo(anItem.ItemInfo.Name);
            cardController.quantity      = playerItemQuantity;
            if (cardController.isUsable) {
                // Only usable items have their use action read. A use action that takes any
                // parameters selects the "need" styling in ResetInformation.
                cardController.isEffectNeed  = anItem.UseAction.NeedParameters.Count > 0;
            }
            cardController.ChangeCardImageTo(anItem.ItemInfo.Thumbnail);
            relatedCards.Add(cardFromPool);
            // Don't remove this line or else last character is corrupt
            cardFromPool.SetActive(false);
            cardFromPool.SetActive(true);
            // Runs last because it reads cItemInfo, isUsable, isEffectNeed and quantity, which are
            // all set above.
            cardController.ResetInformation();
        }

        // Layout is deferred to RefreshTable rather than done in the same call that spawned the
        // cards.
        StartCoroutine(RefreshTable());
    }

    /// <summary>
    /// Every card goes back through PrepareForPool(true) before the list is cleared, so the next
    /// buildItemCards starts from an empty list.
    /// </summary>
    public void RecycleAllItemCards() {
        for (var i = 0; i < relatedCards.Count; i++) {
            relatedCards[i].PrepareForPool(true);
        }

        relatedCards.Clear();
    }

    private void OnEnable() {
        SingletonComponent<LogManager>.Instance.logAction(2402020, 0);
        // On the first enable the cards are built and the flag is set. The rebuild branch below
        // then runs on that same enable only if rebuildContent was already true.
        if (!filledContentCorrectly) {
            buildItemCards();
            filledContentCorrectly = true;
        }

        if (rebuildContent && filledContentCorrectly) {
            RecycleAllItemCards();
            buildItemCards();
            rebuildContent = false;
        }
    }

    private IEnumerator RefreshTable() {
        // WaitForSeconds counts scaled time, so with a time scale of zero the table is never
        // repositioned.
        yield return new WaitForSeconds(0.2f);
        toAddTable.Reposition();
    }

    private void Start() {
        Init();
        if (toAddTable == null) {
            Debug.LogError("(toAddTable) is null. Can't attach generated cards (GAMEOBJECTS)");
            return;
        }
    }

    #region ICollectionSubscriber implementation

    public void CancelSubscription() {
        // The guard makes cancelling during teardown, after the manager is gone, do nothing.
        if (ManagerBase<CollectibleItemManager>.IsManagerActive()) {
            ManagerBase<CollectibleItemManager>.Instance.RemoveDelegate(this);
        }
    }

    public void OnPlayerItemChange(int itemId, int oldValue, int newValue) {
        // This only marks the content as stale; the cards are rebuilt at the next OnEnable, not
        // now.
        rebuildContent = true;
    }

    public void OnPlayerTypeStorageChange(int typeId, int oldLevel, int newLevel) { }

    public void Subscribe() {
        ManagerBase<CollectibleItemManager>.Instance.AddDelegate(this);
    }

    #endregion
}
