/*
 * Plays legacy Animation clips picked by name: the constructor records each clip state's name, and
 * each play call picks a random clip whose name contains a state prefix, stops playback, plays it
 * and returns its length in seconds. Without an Animation component every play method returns 0
 * and stop does nothing.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FarmAnimation
{
    private Animation animationPlayer;
    private List<string> animationNames;

    public FarmAnimation(Animation animationPlayer){
        this.animationPlayer = animationPlayer;
        if(this.animationPlayer == null){
            return;
        }
        animationNames = new List<string>();
        foreach (AnimationState state in animationPlayer)
        {
            animationNames.Add(state.name);
        }
    }


    /// <summary>
    /// Matches the prefix anywhere in the name, e.g. "cow_idle_2" contains "idle_".
    /// </summary>
    private List<string> getAnimationsStartingWith(string prefix){
        return animationNames.Where( animationName => animationName.Contains(prefix)).ToList();
    }

    private float playClip(string clipName)
    {
        if(animationPlayer == null){
            return 0;
        }
        animationPlayer.Stop();
        animationPlayer.clip = animationPlayer.GetClip(clipName);
        animationPlayer.Play();
        // Clip length in seconds, not scaled by playback speed.
        return animationPlayer.clip.length;
    }

    private float playRandomAnimation(string prefix){
        if(animationPlayer == null){
            return 0;
        }
        List<string> inrangeAnimations = getAnimationsStartingWith(prefix);
        // With no match nothing is stopped, so a clip already playing keeps going.
        if(inrangeAnimations.Count == 0){
            return 0;
        }
        return playClip(Util.SelectRandom(inrangeAnimations)); 
    }
    
    /// <summary>
    /// Idle, Producing and Ready map to their prefixes; any other value logs an error and returns
    /// 0.
    /// </summary>
    public float playStateAnimation(FarmEntityIngameBase.State ingameState){
        switch(ingameState){
            case FarmEntityIngameBase.State.Idle:
                return playIdleAnimation();
            case FarmEntityIngameBase.State.Producing:
                return playProducingAnimation();
            case FarmEntityIngameBase.State.Ready:
                return playReadyAnimation();
            default:
                LogManager.Instance.logError(FluxCore.FluxUtils.stringArrayToString("Unknown state: ", ingameState.ToString()));
                break;
        }
        return 0;
    }

    public void stopPlayingAnimation(){
        if(animationPlayer == null){
            return;
        }
        animationPlayer.Stop();
    }

    public float playIdleAnimation(){
        return playRandomAnimation("idle_");
    }
    public float playProducingAnimation(){
        return playRandomAnimation("producing_");
    }
    public float playReadyAnimation(){
        return playRandomAnimation("ready_");
    }
    /// <summary>
    /// The collect prefix has no state in playStateAnimation and is reached only here.
    /// </summary>
    public float playOneShotCollectAnimation(){
        return playRandomAnimation("oneshotcollect_");
    }
}
