/*
 * Unity component on an idle-request bubble that follows the player character, scales in and out
 * with a TweenScale, and signals the character's PlayMaker FSM. Awake caches UIFollowTarget and
 * TweenScale, so both must already be on the object; the activator's Show adds them before this
 * component. Show sets this as the static Instance, plays the tween forward and schedules Hide
 * after the collection's idleShowTime. Hide stops that timer, plays the tween back and destroys
 * the object once the tween finishes.
 */
using UnityEngine;
using FluxCore;

/// <summary>
/// Modifiable and movable idle request UI holders according to its locations.
/// </summary>
public class IdleRequestBubbleUI : MonoBehaviour
{
    public static IdleRequestBubbleUI Instance;

    public UIButton Button;

    public UISprite Icon;

    private UIFollowTarget _followTarget;

    public IdleRequest idleRequest;

    private PlayMakerFSM _playerFSM;

    /// <summary>
    /// Looked up on first access and then cached.
    /// </summary>
    public PlayMakerFSM PlayerFsm
    {
        get
        {
            if (_playerFSM == null)
            {
                _playerFSM = ManagerBase<CharacterManager>.Instance.character.GetPlayMakerFsm("CharacterFSM");
            }

            return _playerFSM;
        }
    }

    private TweenScale _tween;


    private Coroutine _hideCoroutine;

    [ContextMenu("Hide")]
    public void Hide(bool setUiState = true)
    {
        if (this._hideCoroutine != null)
        {
            StopCoroutine(this._hideCoroutine);
        }

        // Sends CharacterBubbleFinished to close the CharacterBubble event that Show sent.
        if (setUiState)
        {
            this.PlayerFsm.SendEvent("CharacterBubbleFinished");
        }

        EventDelegate.Add(this._tween.onFinished, () =>
        {
            Destroy(this.gameObject);
        });

        if (_tween != null)
            _tween.PlayReverse();
        // Instance is cleared only if it still points at this bubble, so hiding an older bubble
        // leaves a newer one registered.
        if (Instance == this)
            Instance = null;
    }


    public void Show()
    {
        Instance = this;
        this.PlayerFsm.SendEvent("CharacterBubble");
        this._tween.PlayForward();
        ManagerBase<CharacterManager>.Instance.character.GetComponent<DynamicAnimationController>().PlayAnimation("idle_default");

        // The handle is kept so that an earlier Hide, such as the click path through Guidance, can
        // stop the pending timed Hide.
        this._hideCoroutine = this.CallAfterNSecond(FluxCore.SingletonComponent<IdleRequestManager>.Instance.idleRequestCollection.idleShowTime, () => this.Hide());
    }


    void Awake()
    {
        this._followTarget = this.gameObject.GetComponent<UIFollowTarget>();
        this._followTarget.target = ManagerBase<CharacterManager>.Instance.character.transform;

        _tween = GetComponent<TweenScale>();

    }

    void OnDestroy()
    {
        // Releases the icon's atlas reference when the bubble is destroyed.
        ManagerBase<AtlasManager>.Instance.ReleaseAtlas(Icon);
    }
}
