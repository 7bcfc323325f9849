/*
 * Shows a number countdown whenever the mini game manager raises Countdown. The panel is shown,
 * each number from the given duration down to 0 is bounced and sounded for 0.75 s, and then the
 * panel is hidden. Awake caches the label parts and the show/hide effect, Start subscribes to
 * Countdown, and OnDestroy unsubscribes if the manager still exists.
 */
using System.Collections;
using com.calnero.sounds;
using FluxCore;
using UnityEngine;

namespace Evlevo.MiniGames {
    public class MiniGameCountdownUI : MonoBehaviour {
        public GameObject label;
        private readonly float        timeSteps = 0.75f;
        private global::MiniGames.UI.Effect.IShowHideUI displayAnim;
        private TweenScale      tweenAnim;
        private LocalizedLabelUI uiText;

        protected virtual void Awake() {
            uiText      = label.GetComponent<LocalizedLabelUI>();
            tweenAnim   = label.GetComponent<TweenScale>();
            displayAnim = GetComponent<global::MiniGames.UI.Effect.IShowHideUI>();
            // The bounce lasts exactly one step, so each number finishes before the next one
            // appears.
            tweenAnim.duration = timeSteps;
        }

        protected virtual void Init() {
            // Hidden until the first countdown.
            gameObject.SetActive(false);
            MiniGameManager.ActiveGateway.miniGameManager.Countdown += OnCountDown;
        }

        protected void OnCountDown(int duration) {
            displayAnim.Show();
            StartCoroutine(CountDown(duration));
        }

        protected virtual void OnDestroy() {
            if (MiniGameManager.ActiveGateway              != null &&
                MiniGameManager.ActiveGateway.miniGameManager != null) {

                MiniGameManager.ActiveGateway.miniGameManager.Countdown -= OnCountDown;
            }
        }

        protected virtual void Start() {
            Init();
        }

        private void BounceNumber(int num) {
            uiText.SetLocalizationTextKey("ui.minigame.countdown." + num);

            // The first PlayForward sets the tween's direction so ResetToBeginning rewinds to the
            // start value; the second restarts it from there, even if a bounce is still running.
            tweenAnim.PlayForward();
            tweenAnim.ResetToBeginning();
            tweenAnim.PlayForward();
        }

        private IEnumerator CountDown(int duration) {
            // Counts down inclusively: duration 3 shows 3, 2, 1 and 0, which is four steps or 3 s
            // in all.
            for (int i = duration; i >= 0; i--) {
                BounceNumber(i);
                SingletonComponent<SoundManager>.Instance.PlaySound("sfx_mg_countdown");
                yield return StartCoroutine(global::MiniGames.Utility.CoroutineUtil.WaitForRealSeconds(timeSteps));
            }
            displayAnim.Hide();
        }
    }
}
