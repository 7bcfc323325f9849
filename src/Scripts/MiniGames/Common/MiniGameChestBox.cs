/*
 * Runs the end-of-game results screen, showing and hiding a chest, a congratulations panel and a
 * score panel together over a darkened background. Init wires the pieces together: the score
 * counter resets to 0 before the score panel shows and counts up to FinalScore after it.
 * Collecting every chest reward hides the whole screen, and the chest's PostShow and PostHide are
 * passed on as this screen's own. PreShow and PreHide are raised here directly.
 */
using System;
using com.calnero.sounds;
using FluxCore;
using UnityEngine;

namespace Evlevo.MiniGames {
    public class MiniGameChestBox : BaseUI, global::MiniGames.UI.Effect.IShowHideUI {
        public ChestBox chestBox;
        public GameObject congrats;
        public TweenColor darkenBgTween;
        /// <summary>
        /// Must be set before the score panel finishes showing, which is when the counter reads it.
        /// </summary>
        public int FinalScore;
        public GameObject score;

        private global::MiniGames.UI.Effect.IShowHideUI _chestAnim;
        private global::MiniGames.UI.Effect.IShowHideUI _congratAnim;
        private global::MiniGames.UI.Effect.IShowHideUI _scoreAnim;
        private LabelEaseCounter _scoreEaseCounter;

        protected override void Init() {
            base.Init();
            _chestAnim      = chestBox.GetComponent<global::MiniGames.UI.Effect.IShowHideUI>();
            _congratAnim    = congrats.GetComponent<global::MiniGames.UI.Effect.IShowHideUI>();
            _scoreAnim      = score.GetComponent<global::MiniGames.UI.Effect.IShowHideUI>();
            _scoreEaseCounter = score.GetComponentInChildren<LabelEaseCounter>();
            // Played in reverse at start, so the background begins undarkened.
            darkenBgTween.PlayReverse();

            _scoreAnim.PreShow += () => _scoreEaseCounter.Init(0);
            _scoreAnim.PostShow += () => _scoreEaseCounter.SetTarget(FinalScore);

            // Closes the screen once the last reward has landed.
            chestBox.AllRewardsCollected += ()    => Hide();

            _chestAnim.PostShow += () => {
                if (PostShow != null) {
                    PostShow();
                }
            };

            _chestAnim.PostHide += () => {
                if (PostHide != null) {
                    PostHide();
                }
            };
        }

        private void Start() {
            Init();
        }

        #region IShowHideUI Members

        public event Action PostHide;
        public event Action PostShow;
        public event Action PreHide;

        public event Action PreShow;

        public bool disableOnStart { get; set; }

        /// <summary>
        /// PostHide is raised later by the chest's own hide, through the handler set in Init.
        /// </summary>
        public void Hide(bool autoDisable = true) {
            if (PreHide != null) {
                PreHide();
            }
            _chestAnim.Hide();
            _congratAnim.Hide();
            _scoreAnim.Hide();
            darkenBgTween.PlayReverse();
        }

        public void Show() {
            SingletonComponent<SoundManager>.Instance.PlaySound("sfx_mg_congrats_screen");
            if (PreShow != null) {
                PreShow();
            }
            _chestAnim.Show();
            _congratAnim.Show();
            _scoreAnim.Show();
            darkenBgTween.PlayForward();
        }

        #endregion
    }
}
