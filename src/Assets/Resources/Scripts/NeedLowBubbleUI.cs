/*
 * Displays a bubble that follows the player character and shows a need's icon. Show scales it in,
 * and Hide scales it out and then destroys it. Both calls notify the character's PlayMaker state
 * machine. Awake has to run first to set the follow target and cache the tween.
 */
using com.calnero.xml;

using UnityEngine;

public class NeedLowBubbleUI : MonoBehaviour
{
    public UISprite NeedIcon;

    private UIFollowTarget followTarget;
    private PlayMakerFSM playerFSM;

    private Need relatedNeed;
    private TweenScale tween;

    public PlayMakerFSM PlayerFsm
    {
        get
        {
            // Looked up on first use and then cached.
            if (playerFSM == null)
            {
                playerFSM = ManagerBase<CharacterManager>.Instance.character.GetPlayMakerFsm("CharacterFSM");
            }

            return playerFSM;
        }
    }

    public Need RelatedNeed
    {
        get { return relatedNeed; }
        set
        {
            // The value is stored even when it is null; the icon changes only when both the need
            // and NeedIcon exist.
            if (value != null && NeedIcon != null)
            {
                AtlasManager.Instance.SetSprite(NeedIcon, Util.GetNeedSprite(value.Name));
            }

            relatedNeed = value;
        }
    }

    public void Hide(bool setUiState = true)
    {
        if (setUiState)
        {
            // Signal PlayMakerFSM that bubble is done
            PlayerFsm.SendEvent("CharacterBubbleFinished");
        }

        // Each call adds another destroy handler; the reversed scale tween then removes the bubble
        // when it finishes.
        EventDelegate.Add(tween.onFinished, () => Destroy(gameObject));

        tween.PlayReverse();
    }

    public void Show()
    {
        // Signal PlayMakerFSM that bubble is shown
        PlayerFsm.SendEvent("CharacterBubble");

        tween.PlayForward();
    }

    #region Monobehaviour Methods

    private void Awake()
    {
        followTarget = gameObject.GetComponent<UIFollowTarget>();
        followTarget.target = ManagerBase<CharacterManager>.Instance.character.transform;

        tween = GetComponent<TweenScale>();
    }

    private void SetPosition()
    {
        GameObject character = ManagerBase<CharacterManager>.Instance.character;

        Vector3 dummyBottomLeft = 
            Camera.main.WorldToViewportPoint(character.transform.position);
        Vector3 dummyTopRight = 
            Camera.main.WorldToViewportPoint(new Vector3(character.transform.position.x + character.GetComponent<Collider>().bounds.size.x * 0.15f,
                       character.transform.position.y + character.GetComponent<Collider>().bounds.size.y * 0.85f, character.transform.position.z));

        // The offset is the viewport distance from the character's position to a point 15% of its
        // collider width to the right and 85% of its height up.
        followTarget.followOffset = dummyTopRight - dummyBottomLeft;
    }

    #endregion
}
