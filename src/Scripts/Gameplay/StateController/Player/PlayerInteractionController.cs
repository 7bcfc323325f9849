/*
 * Drives the character's animations while it uses an item, as a small state machine that moves
 * forward on animation-finished callbacks. RefreshAnimations must supply the SegmentedAction
 * before StartInteraction is called. StartInteraction activates the required items, then plays the
 * entrance, loops the idle, and plays use animations queued by PlayInteractionAnimation. A finish
 * request is carried out at once when the interaction is interruptible; otherwise it is noted and
 * acted on once the queue runs dry. FinishInteraction then plays the exit animation or cancels,
 * and reports the outcome to the PlayMaker FSMs.
 */
using System.Collections.Generic;
using FluxCore;
using UnityEngine;

public class PlayerInteractionController : MonoBehaviour
{
    public SegmentedAction segmentedAction;
    /// <summary>
    /// This is static, so every instance shares this cap of two pending use animations.
    /// </summary>
    private static int queueLimit = 2;
    private DynamicAnimationController _animController;
    /// <summary>
    /// Set by FinishInteractionRequest. The loop reads it only once the use queue is empty.
    /// </summary>
    private bool _finishCalled;
    /// <summary>
    /// Once set, this stays set until FinishInteraction resets it, and it makes that finish count
    /// as not completed.
    /// </summary>
    private bool _isImmediateFinish;
    private ItemController _itemController;
    private PlayMakerFSM _playerFsm;
    private PlayerController _playerController;
    /// <summary>
    /// Starts as Inactive. Only NextAnimationLoop, GetNextAnimation, FinishInteraction and the exit
    /// animation callbacks change it.
    /// </summary>
    PlayerInteractionControllerState _state = PlayerInteractionControllerState.Inactive;
    private readonly Queue<string> _useAnimationQueue = new Queue<string>();

    private enum PlayerInteractionControllerState
    {
        Inactive,
        Started,
        Loop,
        LoopAction,
        Finished
    }

    /// <summary>
    /// Whether player is still waiting for UI button to get pressed/released (considered a useless state to interrupt)
    /// instead of already doing more important interactions (such as changing animation states)
    /// </summary>
    public bool IsInteractionModeActive
    {
        get { return _state != PlayerInteractionControllerState.Inactive; }
    }

    public bool IsInterruptible
    {
        get
        {
            // The interaction cannot be interrupted while a use animation plays or while any is
            // still queued.
            return _state != PlayerInteractionControllerState.LoopAction && _useAnimationQueue.Count == 0;
        }
    }

    private void Start()
    {
        _animController = gameObject.GetComponent<DynamicAnimationController>();
        _playerFsm = gameObject.GetPlayMakerFsm("CharacterFSM");
        _playerController = GetComponent<PlayerController>();
    }

    public float GetExitAnimationDuration()
    {
        // Returns zero when the segment has no exit action.
        return segmentedAction.ExitAction != null ? segmentedAction.ExitAction.GetFirstAnimationDuration() : 0;
    }

    public void FinishInteractionRequest(bool isImmediate = false)
    {
        _finishCalled = true;
        // The OR keeps an earlier immediate request from being downgraded by a later normal one.
        _isImmediateFinish |= isImmediate;

        // If a use animation is busy, nothing is stopped here. The loop reaches Finished once the
        // queue drains, and ends with FinishInteraction(false) because the immediate flag is still
        // set.
        if (_isImmediateFinish && IsInterruptible)
        {
            _playerFsm.SendEvent("ItemInteractionCanceled");
            _playerController.StopMoveToPosition(true);
            _animController.StopAllAnimations(false);
            FinishInteraction(false);
        }
    }

    /// <summary>
    /// Queues a random use action and returns roughly how long until that action's first clip ends,
    /// or 0 when the queue is already full.
    /// </summary>
    public float PlayInteractionAnimation()
    {
        float duration = 0;
        if (_useAnimationQueue.Count >= queueLimit) return duration;

        // If this is the first one being queued, see how long we have until the current animation ends
        if (_useAnimationQueue.Count == 0 && _state != PlayerInteractionControllerState.LoopAction)
        {
            // Example: in Loop with an empty queue, 1.5 s left on the current clip plus a 2 s use
            // clip returns 3.5. A second entry queued behind it reports only its own clip length.
            duration += _animController.GetAnimationDurationLeft();
        }
        var randomAction = segmentedAction.UseActions.GetRandomElement();
        _useAnimationQueue.Enqueue(randomAction.Name);
        duration += randomAction.GetFirstAnimationDuration();

        return duration;
    }

    public void RefreshAnimations(SegmentedAction segAction)
    {
        segmentedAction = segAction;
        // Pending use animations from the previous segment are dropped.
        _useAnimationQueue.Clear();
        
        if (segmentedAction == null)
        {
            LogManager.Instance.logError("SegmentedAction is null", LogPriority.medium, "PlayerInteractionController", "RefreshAnimations");
            return;
        }
        //Animation clip would be null when slots now is being inited
        foreach (var actions in segmentedAction.UseActions)
        {
            foreach (var animationInfo in actions.AnimationList)
            {
                // Requests each use and exit clip now, ahead of playback.
                animationInfo.GetAnimationClip();
            }
        }

        if (segmentedAction.ExitAction != null)
        {
            foreach (var animationInfo in segmentedAction.ExitAction.AnimationList)
            {
                animationInfo.GetAnimationClip();
            }
        }
    }

    public void StartInteraction()
    {
        _playerController.EnableRvoController(false);
        // The interacted item comes from the character FSM's "DecorationItemInteracted" variable.
        // Without an item, ReadyToInteraction only advances the loop.
        var item = _playerFsm.FsmVariables.GetFsmGameObject("DecorationItemInteracted").Value;
        _itemController = null;
        if (item != null)
        {
            _itemController = item.GetComponent<ItemController>();
        }

        // The required items are taken from the first animation of the entrance action. The loop
        // starts only after the coroutine has activated them and invoked the callback.
        var requiredItems = ManagerBase<CharacterManager>.Instance.actionCollection.GetAction(segmentedAction.Entrance).AnimationList[0].RequiredItemList;

        StartCoroutine(ManagerBase<CharacterManager>.Instance.charConfigController.ActivateAnimatableItems(requiredItems, () =>
        {
            _playerFsm.SendEvent("ItemInteractionStarted");
            NextAnimationLoop();
        }));
    }

    
    private void FinishInteraction(bool isInteractionCompleted)
    {
        _state = PlayerInteractionControllerState.Finished;

        var item = _playerFsm.FsmVariables.GetFsmGameObject("DecorationItemInteracted").Value;
        if (item != null)
        {
            // The item's own FSM is told whether the interaction completed before any event is
            // sent.
            item.GetPlayMakerFsm().FsmVariables.GetFsmBool("IsInteractionCompleted").Value = isInteractionCompleted;
        }

        if (isInteractionCompleted)
        {
            _playerFsm.SendEvent("ItemInteractionExit");
            // Without an exit animation, the state returns to Inactive and ItemInteractionFinished
            // is sent at once. Otherwise both callbacks of the exit animation return the state to
            // Inactive, but only the first one sends ItemInteractionFinished.
            if (segmentedAction.ExitAction == null)
            {
                _state = PlayerInteractionControllerState.Inactive;
                _playerFsm.SendEvent("ItemInteractionFinished");
            }
            else
            _animController.PlayAnimation(segmentedAction.ExitAction.Name,
                delegate
                {
                    _state = PlayerInteractionControllerState.Inactive;
                    _playerFsm.SendEvent("ItemInteractionFinished");
                },
                delegate { _state = PlayerInteractionControllerState.Inactive; });
        }
        else
        {
            _state = PlayerInteractionControllerState.Inactive;
            _playerFsm.SendEvent("ItemInteractionCanceled");
        }
        // The exit animation is not among those removed, since it may just have been started
        // above.
        ClearAnimations();
        // Resets both flags so the next interaction starts without a pending finish.
        _finishCalled = false;
        _isImmediateFinish = false;
    }

    private string GetNextAnimation()
    {
        var nextAnimation = segmentedAction.IdleAction.Name;
        // Idle is the default when nothing is queued, with state Loop. When a use animation is
        // queued, it is dequeued instead and the state becomes LoopAction, which blocks
        // interruption.
        _state = PlayerInteractionControllerState.Loop;

        if (_useAnimationQueue.Count > 0)
        {
            nextAnimation = _useAnimationQueue.Dequeue();
            _state = PlayerInteractionControllerState.LoopAction;
        }
        return nextAnimation;
    }

    private void NextAnimationLoop()
    {
        // Any queued use animation overrides the stored state, so it is played through the shared
        // Loop branch.
        if (_useAnimationQueue.Count > 0) _state = PlayerInteractionControllerState.LoopAction;

        switch (_state)
        {
            case PlayerInteractionControllerState.Inactive:
            {
                _state = PlayerInteractionControllerState.Started;

                // The entrance's callback, ReadyToInteraction, notifies the item and then calls
                // back into this method, which now finds the state Started.
                _animController.PlayAnimation(segmentedAction.EntranceAction.Name, ReadyToInteraction, true);
                break;
            }
            case PlayerInteractionControllerState.Started:
            {
                _state = PlayerInteractionControllerState.Loop;

                _animController.PlayAnimation(segmentedAction.IdleAction.Name,
                    NextAnimationLoop, true);
                break;
            }
            case PlayerInteractionControllerState.Loop:
            case PlayerInteractionControllerState.LoopAction:
            {
                // Each clip plays with NextAnimationLoop as its callback, so every finished clip
                // picks the next one: idle again, or the next queued use animation.
                _animController.PlayAnimation(GetNextAnimation(),
                    NextAnimationLoop, false, ignoreLoop: true);

                // When a finish was requested and nothing is queued, the state becomes Finished.
                // The clip just started still runs to its end, and its callback then calls
                // FinishInteraction.
                if (_finishCalled && _useAnimationQueue.Count == 0)
                {
                    _state = PlayerInteractionControllerState.Finished;
                }
                break;
            }
            case PlayerInteractionControllerState.Finished:
            {
                // The interaction counts as completed unless an immediate finish was requested, so
                // a deferred immediate request ends as a cancel.
                FinishInteraction(!_isImmediateFinish);
                break;
            }
        }
    }

    private void ReadyToInteraction()
    {
        if (_itemController != null) _itemController.ReadyToInteraction();
        NextAnimationLoop();
    }

    private void ClearAnimations()
    {
        // Removes the entrance, the idle and every use animation of the current segment from the
        // animation controller.
        _animController.RemoveAnimation(segmentedAction.EntranceAction.Name);
        _animController.RemoveAnimation(segmentedAction.IdleAction.Name);
        foreach (var action in segmentedAction.UseActions)
        {
            _animController.RemoveAnimation(action.Name);
        }
    }
}
