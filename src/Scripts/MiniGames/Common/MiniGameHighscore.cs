/*
 * Shows or hides the minigame highscore panel through UIManager based on the minigame state:
 * visible in Selection, Results and Unloaded, hidden in any other state. Start registers the
 * static Instance, subscribes to the manager's GameStateChange event and applies the current state
 * once, so the panel is correct before any change fires.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Evlevo.MiniGames {
    public class MiniGameHighscore : MonoBehaviour {
        public static MiniGameHighscore Instance;

        public static void Hide() {
            // Calls made before Start or after OnDestroy do nothing, because Instance is null
            // then.
            if (Instance == null)return;
            UIManager.Instance.ActivateUI(Instance.gameObject, new List<UITypes> { UITypes.MinigameHighScore }, false);
        }

        public static void Show() {
            if (Instance == null)return;
            UIManager.Instance.ActivateUI(Instance.gameObject, new List<UITypes> { UITypes.MinigameHighScore }, true);
        }

        private void OnDestroy() {
            // Clearing Instance turns later static Show and Hide calls into no-ops.
            Instance = null;
        }

        private void OnGameStateChange(global::MiniGames.MiniGameState state) {
            switch (state) {
                case global::MiniGames.MiniGameState.Selection: 
                case global::MiniGames.MiniGameState.Results: 
                case global::MiniGames.MiniGameState.Unloaded:
                    Show();
                    break;
                default: 
                    Hide();
                    break;
            }
        }

        private void Start() {
            Instance = this;
            MiniGameManager.ActiveGateway.miniGameManager.GameStateChange += OnGameStateChange;
            OnGameStateChange(MiniGameManager.ActiveGateway.miniGameManager.gameState);
        }
    }
}
