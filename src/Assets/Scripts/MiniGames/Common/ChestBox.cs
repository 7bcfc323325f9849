/*
 * Runs a reward chest in the mini game UI. Start measures one reward prefab to space the rewards,
 * poses the chest closed and hides it. Show plays the show clip and enables the button once the
 * clip ends. InitChest must be called with the rewards before each new opening, since it resets
 * the collected count, the open flag and the reward list. A click opens the chest once and spawns
 * one ChestBoxReward per entry; each reward calls OnRewardCollect when it lands, and after the
 * last one the chest raises AllRewardsCollected.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.calnero.managers.rewardManager;
using com.calnero.sounds;
using FluxCore;
using UnityEngine;

public class ChestBox : BaseUI, MiniGames.UI.Effect.IShowHideUI {
    public Animation ChestAnimation;
    /// <summary>
    /// Rewards to spawn; its length is also the count OnRewardCollect waits for.
    /// </summary>
    public RewardData[] Rewards = new RewardData[0];

    public GameObject EndPositionObj;
    /// <summary>
    /// Added on each side of the reward collider width when spacing rewards.
    /// </summary>
    public float Padding;
    public GameObject PassPositionObj;
    public GameObject StartPositionObj;

    /// <summary>
    /// Read by each ChestBoxReward as the base pause before it flies off on its own.
    /// </summary>
    public float WaitDuration;
    private const string REWARD_PREFAB_URI = "Prefabs/MiniGames/Common/ChestBoxReward";

    private bool _isOpened;

    private int collectedReward;
    /// <summary>
    /// Slot width per reward, set in Start from the prefab collider width plus padding; zero until
    /// Start runs.
    /// </summary>
    private float rewardWidth;

    private readonly List<ChestBoxReward> chestRewardList = new List<ChestBoxReward>();

    public Vector3 EndPosition {
        get { return EndPositionObj.transform.localPosition; }
    }

    public Vector3 PassPosition {
        get { return PassPositionObj.transform.localPosition; }
    }

    public Vector3 StartPosition {
        get { return StartPositionObj.transform.localPosition; }
    }

    public event Action AllRewardsCollected;
    public event Action ChestOpened;

    /// <summary>
    /// Each reward's UserCollect calls back here, but it clears its canBeClicked flag first, so the
    /// loop goes no deeper than one pass per reward.
    /// </summary>
    public void CollectAll() {
        foreach (ChestBoxReward chestBoxReward in chestRewardList) {
            chestBoxReward.UserCollect();
        }
    }

    public void InitChest(RewardData[] rewards) {
        Rewards = rewards;

        collectedReward = 0;
        _isOpened = false;

        chestRewardList.Clear();
        // Samples the first frame of the show clip to put the chest back in its closed pose before
        // it is shown again.
        ChestAnimation.GetClip("show").SampleAnimation(gameObject, 0f);
    }

    public void OnRewardCollect() {
        collectedReward++;
        // With an empty Rewards array no reward exists to call this, so the event is not raised
        // from here.
        if (collectedReward >= Rewards.Length) {
            SingletonComponent<LogManager>.Instance.logAction(MiniGameLogHelper.GetReasonCode("COMPLETE_REWARD_CLAIM_CONTINUE"));
            if (AllRewardsCollected != null) {
                AllRewardsCollected();
            }
        }
    }

    private IEnumerator GenerateRewards(float waitTime = 0f) {
        yield return new WaitForSeconds(waitTime);
        // Rewards spread over a total width of rewardWidth times the count, centred on zero.
        // Example: width 120 and 3 rewards give xRange 180 and offsets -180, 0 and 180; a single
        // reward gets offset 0.
        float xRange = rewardWidth * Rewards.Length / 2;
        for (int i = 0; i < Rewards.Length; i++) {
            var chestReward = Instantiate(Resources.Load<GameObject>(REWARD_PREFAB_URI));
            var boxReward = chestReward.GetComponent<ChestBoxReward>();
            boxReward.selfBox       = this;
            boxReward.reward        = Rewards[i];
            boxReward.positionDeltaX = Mathf.Lerp(-xRange, xRange, Rewards.Length > 1 ? (float)i / (Rewards.Length - 1) : 0.5f);

            chestRewardList.Add(boxReward);

            // Staggers the spawns 0.05 s apart.
            yield return new WaitForSeconds(0.05f);
        }
    }

    private void OpenBox() {
        // The button is disabled before the guard, so later clicks are ignored until Show enables
        // it again.
        GetComponent<UIButton>().isEnabled = false;
        if (_isOpened) {
            return;
        }
        _isOpened = true;

        if (ChestOpened != null) {
            ChestOpened();
        }

        SingletonComponent<SoundManager>.Instance.PlaySound("sfx_mg_chest_open");
        ChestAnimation.Play("open");

        StartCoroutine(GenerateRewards());

        SingletonComponent<LogManager>.Instance.logAction(MiniGameLogHelper.GetReasonCode("COMPLETE_REWARD_CLAIM"));
    }

    private void Start() {
        EventDelegate.Add(GetComponent<UIButton>().onClick, OpenBox);
        SingletonComponent<SoundManager>.Instance.PlaySound("sfx_mg_chest_appear");

        var rewardTemplate = Instantiate(Resources.Load<GameObject>(REWARD_PREFAB_URI));
        // A throwaway instance is created only to read the collider width, then destroyed.
        rewardWidth = rewardTemplate.GetComponent<BoxCollider>().size.x + Padding * 2;
        rewardTemplate.SetActive(false);
        DestroyImmediate(rewardTemplate);

        ChestAnimation.GetClip("show").SampleAnimation(gameObject, 0f);
        gameObject.SetActive(false);
    }

    #region IShowHideUI Members

    public event Action PostHide;
    public event Action PostShow;
    public event Action PreHide;
    public event Action PreShow;

    public bool disableOnStart { get; set; }

    public void Hide(bool autoDisable = true) {
        if (PreHide != null) {
            PreHide();
        }
        if (PostHide != null) {
            PostHide();
        }
        gameObject.SetActive(false);
    }

    public void Show() {
        gameObject.SetActive(true);
        if (PreShow != null) {
            PreShow();
        }

        AnimationClip showClip = ChestAnimation.GetClip("show");
        ChestAnimation.Play(showClip.name);

        // Enables the button only after the show clip's length has passed, then raises PostShow.
        this.CallAfterNSecond(showClip.length, () => {

            GetComponent<UIButton>().isEnabled = true;
            if (PostShow != null) {
                PostShow();
            }
        });
    }

    #endregion
}
