/*
 * Runs the end-of-game sequence as a chain of animation callbacks. The game-over screen shows,
 * waits two seconds and hides; then either the continue offer or the reward chest appears,
 * depending on the gateway's haveOffer. The offer hides itself after ten seconds, and hiding it
 * shows the chest. Hiding the chest turns the popup block off and opens the replay menu. State
 * changes from the active game start the chain.
 */
using System.Collections;
using com.calnero.managers.rewardManager;
using MiniGames;
using MiniGames.UI.Effect;
using MiniGames.Utility;
using UnityEngine;
using com.calnero.sounds;

namespace Evlevo.MiniGames
{
    public class MiniGameRewardUI : MonoBehaviour
    {
        /// <summary>
        /// ContinueOffer and GameOverScreen must be assigned before Awake reads their IShowHideUI
        /// components; Awake replaces RewardChest with a newly created chest.
        /// </summary>
        public GameObject ContinueOffer;
        public GameObject GameOverScreen;
        public GameObject RewardChest;

        private IShowHideUI _chestAnim;
        MiniGameChestBox _chestBox;

        private int _finalScore;
        private IShowHideUI _gameOverAnim;

        private IShowHideUI _offerAnim;
        /// <summary>
        /// Handle of the inner ten-second wait started by GameOverOffer, kept so OfferResponse can
        /// stop it.
        /// </summary>
        Coroutine _offerRoutine;

        public void OfferResponse(bool isAccepted)
        {
            // Stops the pending offer wait, if there is one, before the answer goes to the
            // gateway.
            if (_offerRoutine != null) StopCoroutine(_offerRoutine);
            MiniGameManager.ActiveGateway.OfferResponse(isAccepted);
        }

        public void UpdateUI(int score, int bestScore, RewardData[] rewards)
        {
            _finalScore = score;
            // The chest gets its rewards before it is shown, and the chest box receives the score
            // for its display.
            _chestBox.chestBox.InitChest(rewards);
            _chestBox.FinalScore = _finalScore;
            
            SoundManager.Instance.PlaySound("sfx_mg_game_over");
        }

        protected virtual void Awake()
        {
            RewardChest = Extensions.AddChild(UIAnchor.Side.Center, Resources.Load<GameObject>("Prefabs/MiniGames/Common/MiniGameChest3d"));
            _chestBox = RewardChest.GetComponent<MiniGameChestBox>();
            
            _offerAnim = ContinueOffer.GetComponent<IShowHideUI>();
            _gameOverAnim = GameOverScreen.GetComponent<IShowHideUI>();
            _chestAnim = RewardChest.GetComponent<IShowHideUI>();

            _offerAnim.PostShow += () => StartCoroutine(GameOverOffer());
            _offerAnim.PostHide += () => _chestAnim.Show();

            _gameOverAnim.PostShow += () => StartCoroutine(CoroutineUtil.WaitForRealSecond(this, 2, ()=> _gameOverAnim.Hide(true)));
            _gameOverAnim.PostHide += () =>
            {
                if (MiniGameManager.ActiveGateway.haveOffer) _offerAnim.Show();
                else _chestAnim.Show();
            };

            _chestAnim.PostHide += () =>
            {
                PopUpManager.Instance.MiniGameBlockPopUps = false;
                MiniGameMenuPopUp.LaunchReplayMenu();
            };
        }

        protected virtual void Init()
        {
            // Start calls this. An override that skips the base call must subscribe on its own.
            // The current state is applied at once, so a game already in GameOver still starts the
            // sequence.
            MiniGameManager.ActiveGateway.miniGameManager.GameStateChange += OnGameStateChange;
            OnGameStateChange(MiniGameManager.ActiveGateway.miniGameManager.gameState);
        }

        protected virtual void OnDestroy()
        {
            if (MiniGameManager.ActiveGateway != null && MiniGameManager.ActiveGateway.miniGameManager != null)
                MiniGameManager.ActiveGateway.miniGameManager.GameStateChange -= OnGameStateChange;
        }

        protected void OnGameStateChange(MiniGameState state)
        {
            if (state == MiniGameState.GameOver || state == MiniGameState.RewardShow ||
                state == MiniGameState.ContinueOffer)
            {
                // RewardShow goes straight to the chest box's own Show, without the game-over
                // screen or the offer first.
                if (state == MiniGameState.GameOver)
                    _gameOverAnim.Show();
                else if (state == MiniGameState.RewardShow)
                    _chestBox.Show();
                else if (state == MiniGameState.ContinueOffer) _offerAnim.Show();
            }
        }

        protected void SetRewardUI(RewardData reward, UISprite sprite)
        {
            AtlasManager.Instance.SetSprite(sprite, reward.GetSpritePath());
        }
        
        protected virtual void Start()
        {
            Init();
        }

        IEnumerator GameOverOffer()
        {
            // Waits 10 seconds through CoroutineUtil.WaitForRealSeconds. The offer then hides, and
            // its PostHide shows the chest.
            _offerRoutine = StartCoroutine(CoroutineUtil.WaitForRealSeconds(10));
            yield return _offerRoutine;
            _offerAnim.Hide(true);
        }
    }
}
