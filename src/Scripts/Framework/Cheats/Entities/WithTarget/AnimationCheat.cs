/*
 * Offers one cheat per animation in the character manager's animation list, plus an "All" cheat.
 * Each cheat has a "Play Once" action that plays its animation on the current character's
 * DynamicAnimationController.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class AnimationCheat : CheatWithTarget<string>
{
    public AnimationCheat(string animClipName) : base(animClipName, animClipName)
    {
    }

    public static List<CheatEntityBase> CreateAnimationCheatList()
    {
        var cheats = new List<CheatEntityBase>();
        // "All" is always added first, even when no character exists. The per-animation cheats are
        // added only when an animation controller is found.
        cheats.Add(new AnimationCheat("All"));
        var anim = GetAnimController();
        if (anim != null)
        {
            foreach (var animInfo in ManagerBase<CharacterManager>.Instance.animInfoCollection.AnimationList)
            {
                cheats.Add(new AnimationCheat(animInfo.AssetName));
            }
        }
        return cheats;
    }

    protected override void BuildCheatActions()
    {
        cheatActions["Play Once"] = new CheatAction((v) =>
        {
            var anim = GetAnimController();
            if (anim != null)
            {
                // The target is checked when the action runs. "All" plays every listed animation
                // by Name in list order, and any other target plays that single clip.
                if (targetObject == "All")
                {
                    anim.PlayAnimations(ManagerBase<CharacterManager>.Instance.animInfoCollection.AnimationList.ConvertAll(c => c.Name).ToArray());
                }
                else
                {
                    anim.PlayAnimation(targetObject);
                }
            }
        }, UIInput.Validation.Integer, "0");
    }

    private static DynamicAnimationController GetAnimController()
    {
        // Returns null when there is no character or it lacks the component; the action then does
        // nothing.
        DynamicAnimationController anim = null;
        var character = ManagerBase<CharacterManager>.Instance.character;
        if (character != null)
        {
            anim = character.GetComponent<DynamicAnimationController>();
        }
        return anim;
    }
}
