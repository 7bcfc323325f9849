/*
 * Acts as a tween-driven effect. Forward and Reverse only make sure the object is active and raise
 * their Pre events. OnAnimationFinish reports the end by raising PostForward or PostReverse, based
 * on which way the tweens ran.
 */
using System;
using MiniGames.UI.Effect;
using UnityEngine;

public class MiniGameChestEffectUI : MonoBehaviour, IEffectUI {
    public UITweener[] anims { get; protected set; }

    public void Forward() {
        if (!gameObject.activeSelf) {
            gameObject.SetActive(true);
        }

        if (PreForward != null) {
            PreForward();
        }
    }

    public void OnAnimationFinish() {
        // Tweeners, including inactive ones, are gathered on the first finish and reused after
        // that; the first one's direction stands for the whole effect.
        if (anims == null) {
            anims = GetComponentsInChildren<UITweener>(true);
        }

        if (anims[0].direction == AnimationOrTween.Direction.Forward) {
            if (PostForward != null) {
                PostForward();
            }
        }
        else if (anims[0].direction == AnimationOrTween.Direction.Reverse) {
            if (PostReverse != null) {
                PostReverse();
            }
        }
    }

    public void Reverse() {
        if (!gameObject.activeSelf) {
            gameObject.SetActive(true);
        }

        if (PreReverse != null) {
            PreReverse();
        }
    }

    #region IEffectUI Members

    public event Action PostForward;

    public event Action PostReverse;
    public event Action PreForward;

    public event Action PreReverse;

    #endregion
}
