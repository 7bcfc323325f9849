using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// The AnimationLoopCollection: for each kind of loop (the character's idle, a visited friend's idle) the animations
/// played one after another, over and over.
/// </summary>
[XmlRoot("AnimationLoopCollection")]
public class AnimationLoopCollection
{
    [XmlArray("AnimationLoops"), XmlArrayItem("AnimationLoop")]
    public List<AnimationLoop> AnimationLoopList = new List<AnimationLoop>();

    public AnimationLoop GetAnimationLoop(AnimationLoopType loopType)
    {
        return AnimationLoopList.Find(loop => loop.Type == loopType);
    }
}

public class AnimationLoop
{
    public AnimationLoopType Type;

    [XmlArray("Animations"), XmlArrayItem("Animation")]
    public List<string> AnimationNames = new List<string>();
}
