/*
 * Base gateway that connects a concrete mini-game manager to the app's shared services. Awake
 * registers the gateway under selfName, adds the reward popup and countdown under the center
 * anchor, takes the camera blur and opens the landing menu. Start calls Init, which subscribes to
 * the manager's result and state events, shows the result UI and starts polling to remove the
 * loading screen. Child objects hold that screen open through WaitForLoading and release it with
 * ReadyForLoading. A game result turns the score into tiered rewards, which are shown, committed
 * and logged. Playing or restarting first spends energy.
 */
using System.Collections;
using System.Collections.Generic;
using com.calnero.tracer;
using FluxCore;
using MiniGames;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

namespace Evlevo.MiniGames {
    public abstract class MiniGameGatewayBase
                : MonoBehaviour, IMiniGameGateway {
        public abstract IMiniGame miniGameManager { get; }
        
        protected MiniGameRewardUI gameOverPopUp;

        protected Minigame selfName;
        protected com.calnero.managers.rewardManager.RewardData[] shownRewards;

        /// <summary>
        /// _ingameUi and _scoreUi are switched in opposite directions by ChangeUi, so one group is
        /// visible while the other is hidden.
        /// </summary>
        static readonly List<UITypes> _ingameUi = new List<UITypes>
                        { UITypes.MinigameTop,
                          UITypes.MinigameTopLeft,
                          UITypes.MinigameTopRight };

        static readonly List<UITypes> _scoreUi = new List<UITypes>
                        { UITypes.MinigameResultTop,
                          UITypes.MinigameResultTopLeft,
                          UITypes.MinigameResultTopRight,
                          UITypes.Skill };

        BlurOptimized _blurEffect;

        Coroutine _removeLoadingCoroutine;

        /// <summary>
        /// Instance IDs of objects that called WaitForLoading and have not yet called
        /// ReadyForLoading. Duplicates stay in the list, and each ReadyForLoading removes only one
        /// entry.
        /// </summary>
        List<int> _waitingToInit = new List<int>();

        #region IReward

        public int FinalScore { get; protected set; }

        public bool haveOffer { get; protected set; }

        /// <summary>
        /// Tiers must be sorted by ascending Score and there must be at least one. The first tier
        /// applies even below its own threshold, and the scan stops at the first tier above the
        /// score. With tiers at 0, 100 and 250, a score of 180 picks the 100 tier.
        /// </summary>
        public virtual com.calnero.managers.rewardManager.RewardData[] GetRewards(int score) {
            var setting = MiniGameManager.ActiveGameMeta.setting;
            var count = setting.MiniGameRewards.Count;
            var reward = setting.MiniGameRewards[0];

            for (var i = 1; i < count; ++i) {
                if (setting.MiniGameRewards[i].Score > score)
                    break;

                reward = setting.MiniGameRewards[i];
            }

            com.calnero.managers.rewardManager.RewardData drop = null;

            if (reward.DropItems.Count > 0) {
                drop = ManagerBase<MiniGameManager>.Instance
                                                   .SelectRewardFromDrop(reward.DropItems);
            }

            // A drop adds a fourth entry after the coin, energy and skill entries.
            var rewards = new com.calnero.managers.rewardManager.RewardData[drop != null ? 4 : 3];
            // Coins are the score times the tier multiplier, rounded up, with a minimum of 1. A
            // score of 180 with a multiplier of 0.15 gives 27, and a score of 0 still gives 1.
            rewards[0] = new com.calnero.managers.rewardManager.RewardData(
                (int)RewardType.Coin,
                0,
                Mathf.Max(1,
                Mathf.CeilToInt(score * reward.CoinMultiplier))
            );

            // The energy entry carries the tier's Experience value.
            rewards[1] = new com.calnero.managers.rewardManager.RewardData(
                (int)RewardType.Energy,
                0,
                reward.Experience
            );

            rewards[2] = new com.calnero.managers.rewardManager.RewardData(
                (int)RewardType.Skill,
                ManagerBase<SkillManager>.Instance.GetSkillDetails(MiniGameManager.ActiveGameMeta.skillType).Id,
                reward.Skill
            );

            if (drop != null)
                rewards[3] = drop;
            return rewards;
        }

        public virtual void OnGameResult(IMiniGameScore result) {
            FinalScore = result.score;
            // Rewards are computed once, and the same array is shown in the popup and passed to
            // CommitRewards.
            shownRewards = GetRewards(result.score);
            if (gameOverPopUp != null)
            gameOverPopUp.UpdateUI(result.score, result.score, shownRewards);
            SingletonComponent<RewardManager>
                .Instance
                .CommitRewards(shownRewards,
                               MiniGameLogHelper.GetReasonCode("COMPLETE_REWARD_CLAIM"));
            // Reports the score to the active task tracker, then logs a completion action and a
            // score diff.
            SingletonComponent<TaskTraceService>
                .Instance
                .DataInputForActiveTask(TaskTypes.CollectGameScore,
                                        "Target",
                                        result.score.ToString(),
                                        "MiniGameName",
                                        selfName.GetKey());
            SingletonComponent<LogManager>.Instance
                       .logAction(MiniGameLogHelper.GetReasonCode("COMPLETE"),
                                  subAttribute: new Dictionary<string, object>
                                  { { "extra",
                                        result.score } });

            SingletonComponent<LogManager>.Instance
                       .logDiff(MiniGameLogHelper.GetReasonCode("COMPLETE"),
                                selfName.GetDiffType(),
                                result.score,
                                result.score,
                                LevelManager.GetCurrentLevel());
        }

        #endregion

        #region ILoadingHandler

        public void ReadyForLoading(GameObject go) {
            // Removes one matching entry and restarts the half-second loading check.
            _waitingToInit.Remove(go.GetInstanceID());
            CheckAndRemoveLoadingScreen();
        }

        public void WaitForLoading(GameObject go) {
            _waitingToInit.Add(go.GetInstanceID());
        }

        #endregion

        protected virtual void Awake() {
            ManagerBase<MiniGameManager>.Instance.SetActiveMiniGame(selfName, this);

            var root = Util.FindAnchor(UIAnchor.Side.Center).gameObject;

            gameOverPopUp =
                root.AddChild("Prefabs/MiniGames/Common/RewardUI").GetComponent<MiniGameRewardUI>();

            root.AddChild("Prefabs/MiniGames/Common/CountDown")
                .AddComponent<MiniGameUiReady>();
            // The blur comes from the main camera and is switched in Init and OnGameStateChange,
            // so the camera must carry a BlurOptimized component.
            _blurEffect = Camera.main.gameObject.GetComponent<BlurOptimized>();

            ManagerBase<GameManager>.Instance.OnSceneChange(true);

            MiniGameMenuPopUp.LaunchLandingMenu();
        }

        protected virtual void Init() {
            // Events are subscribed through MiniGameManager.ActiveGateway, not through this
            // instance. Init runs from Start, after every Awake, so the registration made in Awake
            // has already happened.
            MiniGameManager.ActiveGateway.miniGameManager.GameResult += OnGameResult;
            MiniGameManager.ActiveGateway.miniGameManager.GameStateChange += OnGameStateChange;

            ManagerBase<PopUpManager>.Instance.IsInMiniGame = true;
            _blurEffect.enabled = true;
            haveOffer = false;

            // The result UI is shown first. The in-game UI appears when the state changes to Ready
            // or Playing.
            ChangeUi(true);
            CheckAndRemoveLoadingScreen();
        }

        protected virtual void OnDestroy() {
            ManagerBase<PopUpManager>.Instance.IsInMiniGame = false;
            ManagerBase<MiniGameManager>.Instance.ClearActiveMeta();
        }

        protected virtual void OnGameStateChange(MiniGameState state) {
            // States outside both groups leave the UI as it is. Blur is on in every state except
            // Playing, so Ready shows the in-game UI while still blurred.
            if (state == MiniGameState.Idle ||
                state == MiniGameState.Ended ||
                state == MiniGameState.Paused) {
                ChangeUi(true);
            }
            else if (state == MiniGameState.Ready ||
                     state == MiniGameState.Playing) {
                ChangeUi(false);
            }

            _blurEffect.enabled = state != MiniGameState.Playing;
        }

        protected virtual void Start() {
            Init();
        }

        public void ClearScreen() {
            MiniGameManager.ActiveGateway.miniGameManager.ClearScreen();
        }

        public virtual void GiveReward(bool giveBonus) {
        }

        public virtual void OfferResponse(bool isAccepted) {
            MiniGameManager.ActiveGateway.miniGameManager.OfferResponse(isAccepted);
        }

        public void PauseGame() {
            MiniGameManager.ActiveGateway.miniGameManager.PauseGame();
        }

        public void PlayGame() {
            PlayGame(MiniGameLogHelper.GetReasonCode("ENTER_PLAY"));
        }

        public void RestartGame() {
            // A restart is ignored while a round is playing or paused.
            if (MiniGameManager.ActiveGateway.miniGameManager.gameState ==
                MiniGameState.Playing ||
                MiniGameManager.ActiveGateway.miniGameManager.gameState ==
                MiniGameState.Paused) {
                return;
            }

            PlayGame(MiniGameLogHelper.GetReasonCode("COMPLETE_RESTART"));
        }

        public void ResumeGame() {
            MiniGameManager.ActiveGateway.miniGameManager.ResumeGame();
        }

        public void ReturnToGame() {
            // The popup is created and the screen cleared inside the callback passed to the
            // orientation change.
            Util.FindRoot().ChangeOrientation(ScreenOrientation.LandscapeLeft,
                () => {
                    ManagerBase<PopUpManager>.Instance.CreatePopUp("FunCenterPopUp");
                    ClearScreen();
                });
        }

        public void StopGame() {
            MiniGameManager.ActiveGateway.miniGameManager.StopGame(true);
        }

        void ChangeUi(bool showResultUi) {
            ManagerBase<UIManager>.Instance.ActivateUI(this.gameObject,
                                                       _ingameUi,
                                                       !showResultUi,
                                                       null);
            ManagerBase<UIManager>.Instance.ActivateUI(this.gameObject,
                                                       _scoreUi,
                                                       showResultUi,
                                                       null);
        }

        void CheckAndRemoveLoadingScreen() {
            // Stopping the previous poll keeps only one check running at a time.
            if (_removeLoadingCoroutine != null)
                StopCoroutine(_removeLoadingCoroutine);
            _removeLoadingCoroutine = StartCoroutine(CheckAndRemoveLoadingScreenRoutine());
        }

        IEnumerator CheckAndRemoveLoadingScreenRoutine() {
            // Polls every half second. When nothing is waiting and a loading screen exists, the
            // screen is removed; otherwise another check is scheduled, so polling goes on until
            // both conditions hold.
            yield return new WaitForSeconds(0.5f);
            if (_waitingToInit.Count == 0 &&
                LoadingScreenUI.currentLoading != null) {
                LoadingScreenUI.currentLoading.RemoveLoadingScreen();
            }
            else {
                CheckAndRemoveLoadingScreen();
            }
        }

        void PlayGame(int reasonId, int reasonItemId=0) {
            // Pop-ups are blocked before the energy check, so they stay blocked even when the cost
            // can't be paid and the game does not start.
            ManagerBase<PopUpManager>.Instance.MiniGameBlockPopUps = true;

            // The game starts only if the energy cost is taken, and the task tracker is told of
            // the start only for a named mini-game.
            if (ManagerBase<MiniGameManager>.Instance.UseEnergyCost(selfName, reasonId, reasonItemId)) {
                MiniGameManager.ActiveGateway.miniGameManager
                               .PlayGame();

                if (selfName != Minigame.None) {
                    SingletonComponent<TaskTraceService>
                        .Instance
                        .DataInputForActiveTask(TaskTypes.StartSuperMinigame,
                                                "MiniGameName",
                                                selfName.GetKey());
                }
            }
        }
    }
}
