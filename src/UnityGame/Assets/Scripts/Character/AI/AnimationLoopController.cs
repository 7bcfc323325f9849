using System.Collections;
using UnityEngine;

/// <summary>
/// Plays the character's animation loop of its LoopType (from CharacterManager's AnimationLoopCollection) through the
/// character's DynamicAnimationController: each animation after the previous one ends, from the first again after the
/// last, while the character is idle: an interacting character (the player's PlayerInteractionController, a visited
/// friend's FriendInteractionController) plays its interaction's animations, and the loop goes on once the interaction is over.
/// </summary>
public class AnimationLoopController : MonoBehaviour
{
    public AnimationLoopType LoopType = AnimationLoopType.Idle;

    private DynamicAnimationController animationController;
    private int nextAnimationIndex;
    private bool isAnimationPlaying;

    private IEnumerator Start()
    {
        yield return CharacterManager.WaitForActivation();
        animationController = GetComponent<DynamicAnimationController>();
        if (animationController == null)
        {
            LogManager.Instance.logError("AnimationLoopController needs a DynamicAnimationController", FluxCore.LogPriority.High, "AnimationLoopController", "Start");
            yield break;
        }

        PlayerInteractionController interaction = GetComponent<PlayerInteractionController>();
        FriendInteractionController friendInteraction = GetComponent<FriendInteractionController>();
        while (enabled)
        {
            yield return new WaitWhile(() => interaction != null && interaction.IsInteractionModeActive || friendInteraction != null && friendInteraction.IsInteractionModeActive);
            AnimationLoop loop = CharacterManager.Instance.animatitonLoopCollection.GetAnimationLoop(LoopType);
            if (loop == null || loop.AnimationNames.Count == 0)
            {
                yield break;
            }
            nextAnimationIndex %= loop.AnimationNames.Count;
            isAnimationPlaying = true;
            animationController.PlayAnimation(loop.AnimationNames[nextAnimationIndex], () => isAnimationPlaying = false, () => isAnimationPlaying = false);
            nextAnimationIndex++;
            yield return new WaitWhile(() => isAnimationPlaying);
        }
    }
}
