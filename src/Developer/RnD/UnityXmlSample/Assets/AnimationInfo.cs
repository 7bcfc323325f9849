using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using FluxCore;
using UnityEngine;

/// <summary>
/// A character animation as the Animations collection defines it: its clip (AssetName, in the asset bundle of the
/// same name), who plays it, the sound played with it and the animatable items (a cup, a book…) the character holds.
/// </summary>
public class AnimationInfo
{
    public int Id;

    public string Name;

    public string AssetName;

    public AnimationType Type;

    public string SoundId;

    public float animationDuration;

    [XmlArray("RequiredItems"), XmlArrayItem("Item")]
    public List<string> RequiredItemList = new List<string>();

    [XmlIgnore]
    public AssetBundle assetBundle;

    [XmlIgnore]
    private AnimationClip animationClip;

    /// <summary>
    /// Loads the animation's clip from its asset bundle (once) and hands it to the callback.
    /// </summary>
    public void GetAnimationClip(Action<AnimationClip> callback = null)
    {
        if (animationClip != null)
        {
            if (callback != null)
            {
                callback(animationClip);
            }
            return;
        }

        SingletonComponent<AssetBundleManager>.Instance.GetAssetBundle(AssetName, bundle =>
        {
            assetBundle = bundle;
            animationClip = bundle.LoadAsset<AnimationClip>(AssetName);
            if (animationClip == null)
            {
                SingletonComponent<LogManager>.Instance.logError("Animation clip not found: " + AssetName, LogPriority.Error, "AnimationInfo", "GetAnimationClip");
                return;
            }
            if (animationClip.length > 0f)
            {
                animationDuration = animationClip.length;
            }
            if (callback != null)
            {
                callback(animationClip);
            }
        });
    }
}
