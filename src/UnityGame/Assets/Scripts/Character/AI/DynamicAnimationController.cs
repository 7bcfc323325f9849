/*
 * Plays animation clips on the legacy Animation component by looking up an AnimationInfo by name
 * and receiving its clip through a load callback. Each play cancels this behaviour's running
 * coroutines, fires the previous play's interrupt callback and swaps the animation's sound.
 * Non-looping clips, or any clip when ignoreLoop is set, get a timed coroutine that may remove the
 * clip and then runs the caller's callback. PlayAnimations chains several names through that
 * callback. animComp is assigned in Start, so PlayAnimation does nothing and PlayAnimations logs
 * an error if called earlier.
 */
using UnityEngine;
using FluxCore;
using com.calnero.sounds;
using System.Collections;
using System.Collections.Generic;
using System;

[RequireComponent(typeof(Animation))]
public class DynamicAnimationController : MonoBehaviour
{
    public bool isMainCharacter = false;
    Coroutine animationCallbackRoutine;
    Action interuptCallback;

    Animation animComp;
    AnimationInfo previousAnimation;

    /// <summary>
    /// Names in this list are never removed from the component by RemoveAnimation.
    /// </summary>
    readonly List<string> defaultAnimList = new List<string> { "idle_default", "walk_basic" };
    [SerializeField]
    string fromInspectorPlayAnimationName = "walk_basic";

    #region Public Methods
    public void PlayAnimation (string animName)
    {
        PlayAnimation(animName, null, false);
    }

    public void PlayAnimation(string animName, Action callback, Action interupt)
    {
        PlayAnimation(animName, callback, true, null, interupt);
    }

    /// <param name="interupt">Will be called after animationis interupted suddenly</param>
    public void PlayAnimation(string animName, Action callback, bool clearWhenFinished = true, Action<AnimationClip> onClipLoadCallback = null, Action interupt = null, bool ignoreLoop = false)
    {
        if (animComp != null)
        {
            AnimationInfo animInfo = CharacterManager.Instance.animInfoCollection.GetAnimationInfo(animName);
            if (animInfo != null)
            {
                animInfo.GetAnimationClip((AnimationClip animClip) =>
                {
                    // Cancels the previous play's pending completion coroutine, so its clip
                    // removal and callback never run once a newer play starts.
                    StopAllCoroutines();
                    // The old interrupt fires before the new one is stored. Completion clears it,
                    // so it only fires for plays that are cut short.
                    if (interuptCallback != null) interuptCallback();
                    interuptCallback = interupt;

                    if (onClipLoadCallback != null) onClipLoadCallback(animClip);

                    // The clip is added under animName only once, so repeated plays reuse the clip
                    // already on the component.
                    if (animComp.GetClip(animName) == null)
                    {
                        animComp.AddClip(animClip, animName);
                    }

                    if (previousAnimation != null) SoundManager.Instance.StopSound(previousAnimation.SoundId);
                    previousAnimation = animInfo;
                    if (isMainCharacter) SoundManager.Instance.PlaySoundIfExists(animInfo.SoundId, false);
                    animComp.clip = animClip;
                    animComp.Stop();
                    animComp.Play(PlayMode.StopAll);

                    // Looping clips never finish, so they get no completion callback unless
                    // ignoreLoop is set. In that case the callback runs after one clip length. The
                    // coroutine is only started while the object is active in the hierarchy.
                    if (gameObject.activeInHierarchy && (ignoreLoop || animClip.wrapMode != WrapMode.Loop))
                        animationCallbackRoutine = StartCoroutine(CallAfterSeconds(animClip.length, () =>
                        {
                            if (clearWhenFinished)
                                RemoveAnimation(animName);
                            interuptCallback = null;
                            if (callback != null) callback();
                        }));
                });
            }
        }
    }

    public void PlayAnimations(params string[] animNames)
    {
        if (animComp == null)
        {
            LogManager.Instance.logError("AnimationComponent cannot be null", LogPriority.Significant_1, "DynamicAnimationController", "PlayAnimations", null);
            return;
        }
        if (animNames == null || animNames.Length == 0)
        {
            LogManager.Instance.logError("AnimNames array cannot be null", LogPriority.Significant_1, "DynamicAnimationController", "PlayAnimations", null);
            return;
        }
        PlayAll(new List<string>(animNames));
    }

    public IEnumerator PlayWithDelay(string animName, float delay)
    {
        yield return new WaitForSeconds(delay);
        PlayAnimation(animName);
    }

    public float GetAnimationDurationLeft()
    {
        if (previousAnimation == null) return 0F;
        // Remaining time is clip length minus the state's current time. For example, a 2.0 s clip
        // at time 0.5 leaves 1.5 s.
        var animState = animComp[previousAnimation.Name];
        if (animState != null)
        {
            return animState.clip.length - animState.time;
        }
        else
        {
            return 0F;
        }
    }

    /// <summary>
    /// With onlyStopSound, only the sound stops. previousAnimation is still cleared, so a later
    /// play will not try to stop that sound again.
    /// </summary>
    public void StopAllAnimations(bool onlyStopSound = false)
    {
        if(previousAnimation != null)
        {
            SoundManager.Instance.StopSound(previousAnimation.SoundId);
            if (!onlyStopSound)
            {
                animComp.Stop();
                if (animationCallbackRoutine != null)
                {
                    StopCoroutine(animationCallbackRoutine);
                }
                if (interuptCallback != null)
                {
                    interuptCallback();
                    interuptCallback = null;
                }
            }
            previousAnimation = null;
        }
    }
    #endregion

    #region Private Methods
    IEnumerator CallAfterSeconds(float seconds, Action callback)
    {
        yield return new WaitForSeconds(seconds);
        if (callback != null) callback();
    }

    void PlayAll(List<string> animNames)
    {
        // The list is shared across the chain. For ["a","b"], "a" plays, then after its length it
        // is dropped from the list and "b" plays. The chain ends when the list is empty. Each step
        // uses clearWhenFinished true.
        PlayAnimation(animNames[0], () =>
        {
            animNames.RemoveAt(0);
            if (animNames.Count > 0) PlayAll(animNames);
        });
    }

    [ContextMenu("Play Animation")]
    private void PlayAnimationFromInspector()
    {
        PlayAnimation(fromInspectorPlayAnimationName);
    }
    #endregion

    public void RemoveAnimation(string animName)
    {
        if (animComp != null)
        {
            // Clips are removed only if they are not defaults and are currently present.
            if (!defaultAnimList.Contains(animName) && animComp.GetClip(animName) != null)
                animComp.RemoveClip(animName);
        }
    }

    void Start()
    {
        animComp = gameObject.GetComponent<Animation>();
    }
}
