/*
 * Looks up animations in the deserialized list by id or by name.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// The Animations collection.
/// </summary>
[XmlRoot("AnimationInfoCollection")]
public class AnimationInfoCollection
{
    [XmlArray("Animations"), XmlArrayItem("Animation")]
    public List<AnimationInfo> AnimationList = new List<AnimationInfo>();

    /// <summary>
    /// List.Find returns the first match, or null when there is none; any duplicates after it are
    /// never reached.
    /// </summary>
    public AnimationInfo GetAnimationInfo(int animationId)
    {
        return AnimationList.Find(a => a.Id == animationId);
    }

    public AnimationInfo GetAnimationInfo(string animationName)
    {
        return AnimationList.Find(a => a.Name == animationName);
    }
}
