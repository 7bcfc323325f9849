/*
 * Menu icon whose state follows the total need level from NeedManager, with level 1 mapping to
 * state 0. ChangeIconState moves to the new state and runs effects only when the state changes.
 * The last state starts the rotation tween and the first state starts the shine; other states stop
 * these effects and restore the rotation and the position cached in Awake.
 */
using UnityEngine;
using System.Collections;

public class NeedsButtonUI : ConditionalButtonUI
{
    [SerializeField] private TweenRotation maxStateTween;
    [SerializeField] private TweenPosition minStateTween;
    [SerializeField] private ShineUI shineUI;

    private Transform selfTransform;
    private Vector3 localPosition;

    /// <returns>TRUE, if icon is changed. FALSE otherwise</returns>
    public bool ChangeIconState()
    {
        var previousIconState = currentState;
        // Levels count from 1 and states from 0, so total level 3 selects state 2.
        ChangeState(ManagerBase<NeedManager>.Instance.GetTotalNeedLevel() - 1);
        if (currentState != previousIconState)
        {
            if (isInLastState())
            {
                maxStateTween.enabled = true;
                maxStateTween.ResetToBeginning();
                maxStateTween.PlayForward();
            }
            else
            {
                // Leaving the last state resets any rotation the tween left behind.
                transform.rotation = Quaternion.identity;
                maxStateTween.enabled = false;
            }

            if (isInFirstState())
            {
                shineUI.StartShine(-1);
            }
            else
            {
                shineUI.StopShine();
                minStateTween.enabled = false;
                // Puts the icon back where it was at Awake, after any shake offset.
                selfTransform.localPosition = localPosition;
            }
        }
        return currentState != previousIconState;
    }

    /// <inheritdoc />
    public bool isInFirstState()
    {
        return this.currentState == 0;
    }

    /// <inheritdoc />
    public bool isInLastState()
    {
        // The last state index is the group count minus one; e.g. 4 groups make state 3 the last.
        return this.currentState == conditionalGroups.Count - 1;
    }

    private void Awake()
    {
        selfTransform = transform;
        // The starting local position is the rest point that shake and state changes return to.
        localPosition = selfTransform.localPosition;
    }

    /// <summary>
    /// Loops without end: 20 steps of 0.02 seconds tween the icon 5 units from its rest point,
    /// alternating the sign on x and picking a random sign on y. It then snaps back and waits 5
    /// seconds.
    /// </summary>
    private IEnumerator shake()
    {
        minStateTween.enabled = true;
        minStateTween.duration = 0.02f;
        while (true)
        {
            var shakeCount = 20;
            while (shakeCount-- > 0)
            {
                minStateTween.from = selfTransform.localPosition;
                minStateTween.to = localPosition + new Vector3(
                    Random.Range(5f, 5f) * (shakeCount % 2 == 0 ? -1 : 1),
                    Random.Range(5f, 5f) * (Random.Range(0, 2) % 2 == 0 ? -1 : 1)
                    , 0);
                minStateTween.PlayForward();
                yield return new WaitForSeconds(minStateTween.duration);
            }
            selfTransform.localPosition = localPosition;
            yield return new WaitForSeconds(5f);
        }
    }

    /// <inheritdoc />
    void Start()
    {
        // Preset before ChangeIconState, which compares against this value to decide whether to
        // run the state effects.
        currentState = ManagerBase<NeedManager>.Instance.GetTotalNeedLevel() - 1;

        ChangeIconState();
    }
}
