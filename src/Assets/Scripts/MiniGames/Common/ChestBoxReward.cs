/*
 * Drives one reward from a ChestBox. After its sprite loads, it scales in while moving along a
 * local path from the chest's start point, through a pass point, to its slot. It then flies along
 * a curved world path to the reward's UI target, where it grants the reward, tells the chest and
 * destroys itself, while a particle trail follows it and flashes the target. The flight starts
 * either on a tap, which launches every reward of the chest, or by itself after the chest's
 * WaitDuration plus up to 0.5 s.
 */
using System.Collections;
using System.Collections.Generic;
using com.calnero.managers.rewardManager;
using UnityEngine;

public class ChestBoxReward : MonoBehaviour {
    private readonly float dropTweenDuration = 0.7f;
    /// <summary>
    /// Horizontal offset of this reward's slot, set by ChestBox before Start runs.
    /// </summary>
    public float positionDeltaX;

    public RewardData reward;
    public UILabel rewardAmount;
    public UISprite rewardSprite;
    public ChestBox selfBox;
    /// <summary>
    /// Cleared once a flight is launched, so each reward starts only one flight.
    /// </summary>
    private bool canBeClicked = true;
    private InventoryRibbonUI _ribbonUi;

    #region Events

    public void UserCollect() {
        if (canBeClicked) {
            // Cleared before CollectAll so the chest's loop coming back to this reward does
            // nothing.
            canBeClicked = false;
            selfBox.CollectAll();
            // Cancels a pending delayed flight from WaitAndCollect, so only this immediate one
            // runs.
            StopAllCoroutines();
            StartCoroutine(CollectDropAnimation(0f));
        }
    }

    private IEnumerator CollectDropAnimation(float delay) {
        yield return new WaitForSeconds(delay);
        // Also cleared here, so a tap after a delayed flight has started does nothing.
        canBeClicked = false;

        var uiRoot     = Util.FindRoot(false).gameObject;
        var target     = (GameObject)((RewardType)reward.Type).GetRewardTarget();

        // Rewards of type Collectible with no target fall back to an inventory ribbon, or to the
        // right anchor when no ribbon can be found or made.
        if (target == null) {
            if (reward.Type == (int)RewardType.Collectible) {
                if (_ribbonUi == null) {
                    PrepareInventoryRibbon();
                }
                if (_ribbonUi == null) {
                    target = Util.FindAnchor(UIAnchor.Side.Right).gameObject;
                }
                else {
                    target = _ribbonUi.gameObject;
                }
            }
        }

        float tweenDuration = 1.3f;
        var toTargetVector    = target.transform.position - transform.position;
        // Unit vector at right angles to the flight direction, used to bow the path sideways.
        var toTargetOrthogonal = new Vector3(-toTargetVector.y, toTargetVector.x).normalized;
        // The pass point starts a quarter of the way to the target.
        var toPassPoint       = transform.position + 1 * ((toTargetVector) / 4);

        // Leftward flights bow along the perpendicular and rightward ones against it, by a random
        // 0.3 to 0.8 units. Example: target vector (-4, 2) gives perpendicular (-0.45, -0.89) and
        // a pass point at (-1, 0.5) plus that vector times the random factor.
        if (toTargetVector.x < 0) {
            toPassPoint += toTargetOrthogonal * Random.Range(0.3f, 0.8f);

            var leftAnchorPos = Util.FindAnchor(UIAnchor.Side.Left).transform.position;
            // If the pass point falls left of the left anchor, it is moved to one unit right of
            // that anchor.
            if ((leftAnchorPos - toPassPoint).x > 0) {
                toPassPoint += new Vector3((leftAnchorPos - toPassPoint).x + 1, 0, 0);
            }
        }
        else {
            toPassPoint += toTargetOrthogonal * -1 * Random.Range(0.3f, 0.8f);

            var rightAnchorPos = Util.FindAnchor(UIAnchor.Side.Right).transform.position;
            // Mirror case: a pass point right of the right anchor moves to one unit left of it,
            // e.g. anchor x 3 and pass x 3.5 give a shift of -1.5, ending at x 2.
            if ((toPassPoint - rightAnchorPos).x > 0) {
                toPassPoint += new Vector3((rightAnchorPos - toPassPoint).x - 1, 0, 0);
            }
        }

        var moveToParameters = new Hashtable();
        moveToParameters["position"]    = target.transform;
        moveToParameters["time"]        = tweenDuration;
        moveToParameters["easetype"]    = iTween.EaseType.easeInCubic;
        moveToParameters["movetopath"]  = true;
        // World-space path, unlike the local path in Init; iTween calls DestroyReward by name when
        // the move completes.
        moveToParameters["path"]        = new[] {transform.position, toPassPoint, target.transform.position};
        moveToParameters["oncomplete"]  = "DestroyReward";
        iTween.MoveTo(gameObject, moveToParameters);


        var followParticle = gameObject.AddChild("Prefabs/Particles/FollowParticle")
                                       .GetComponent<FollowParticle>();

        // The particle is moved under the UI root so it outlives the reward it follows; its
        // destroy callback flashes and punches the target.
        followParticle.transform.parent = uiRoot.transform;
        followParticle.target = gameObject;
        followParticle.onTargetDestroy = () => {
            target.AddChild("Prefabs/Particles/ShineParticle").transform.localPosition = Vector3.zero;
            iTween.PunchScale(target, Vector3.one*1.3f, 1f);
        };
    }

    #endregion

    private void DestroyReward() {
        // The reward is granted before the chest is told, so the last one is given before
        // AllRewardsCollected fires.
        MiniGameManager.Instance.GiveReward(reward);
        selfBox.OnRewardCollect();
        // Set only for collectibles that went through PrepareInventoryRibbon.
        if(_ribbonUi != null)_ribbonUi.RemoveClient(gameObject);
        Destroy(gameObject);
    }

    private InventoryRibbonUI FindInventoryRibbon(GeneralItemType itemType) {
        // Only active ribbons are found; the first whose item type matches is returned, or null if
        // none match.
        var ribbons = new List<InventoryRibbonUI>(FindObjectsOfType<InventoryRibbonUI>());

        return ribbons.Find(r => r.item.ItemInfo.Type == itemType);
    }

    private void Init() {
        Util.SetUiParent(gameObject, selfBox.gameObject);
        EventDelegate.Add(GetComponent<UIButton>().onClick, UserCollect);

        // Everything else waits for the sprite to load, so the drop-in starts inside the callback.
        AtlasManager.Instance.SetSprite(rewardSprite, reward.GetSpritePath(),
            () => {
                GetComponent<UIButton>().normalSprite = rewardSprite.spriteName;
                rewardAmount.text = "X" + reward.Value;

                // The pass point takes 30% of the slot offset, so the paths fan out as the rewards
                // fall.
                var passPosition = selfBox.PassPosition + new Vector3(positionDeltaX*0.3f, 0);
                var endPosition  = selfBox.EndPosition + new Vector3(positionDeltaX, 0);

                transform.localScale = Vector3.zero;
                var scaleToParameters = new Hashtable();
                scaleToParameters["scale"]      = Vector3.one;
                scaleToParameters["time"]       = dropTweenDuration;
                scaleToParameters["easetype"]   = iTween.EaseType.linear;
                iTween.ScaleTo(gameObject, scaleToParameters);

                transform.localPosition = selfBox.StartPosition;
                var moveToParameters = new Hashtable();
                moveToParameters["time"]        = dropTweenDuration;
                moveToParameters["easetype"]    = iTween.EaseType.linear;
                moveToParameters["movetopath"]  = true;
                moveToParameters["isLocal"]     = true;
                // Local positions relative to the chest, since this reward was just parented under
                // it.
                moveToParameters["path"]        = new[] { selfBox.StartPosition, passPosition, endPosition };
                moveToParameters["oncomplete"]  = "WaitAndCollect";
                iTween.MoveTo(gameObject, moveToParameters);
            });
    }

    private void PrepareInventoryRibbon() {
        var item = CollectibleItemManager.Instance.GetItem(reward.SubType);
        _ribbonUi = FindInventoryRibbon(item.ItemInfo.Type);

        // No matching ribbon on screen, so one is created under the right anchor and slid in.
        if (_ribbonUi == null) {
            var ribbon = NGUITools.AddChild(Util.FindAnchor(UIAnchor.Side.Right).gameObject,
                         (GameObject)Resources.Load("Prefabs/InventoryRibbon"));

            _ribbonUi        = ribbon.GetComponent<InventoryRibbonUI>();
            _ribbonUi.item = item;
            ribbon.GetComponent<TweenPosition>().PlayForward();

        }

        // Registered as a client; DestroyReward removes it when this reward lands.
        _ribbonUi.AddClient(gameObject);
    }

    private void Start() {
        Init();
    }

    private void WaitAndCollect() {
        // Example: WaitDuration 1 gives a delay between 1 and 1.5 s.
        StartCoroutine(CollectDropAnimation(selfBox.WaitDuration + Random.Range(0f, 0.5f)));
    }
}
