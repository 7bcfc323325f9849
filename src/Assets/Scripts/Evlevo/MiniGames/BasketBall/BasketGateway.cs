/*
 * Entry point for basketball into the shared mini-game gateway. It exposes the basketball
 * GameManager singleton as the mini-game manager and publishes itself through a static instance.
 * It also forwards sound requests to the sound manager and loads the basketball settings from the
 * mini-game manager.
 */
using FluxCore;
using MiniGames;
using Evlevo.MiniGames;
using MiniGames.BasketBall;
using UnityEngine;
using BasketBallManager = MiniGames.BasketBall.GameManager;

namespace Evlevo.MiniGames {
    public class BasketGateway : MiniGameGatewayBase, global::MiniGames.BasketBall.IBasketGateway {
        public static BasketGateway Instance;

        public override IMiniGame miniGameManager {
            get {
                return BasketBallManager.Instance;
            }
        }

        BasketBallManager _gameManager {
            get {
                return BasketBallManager.Instance;
            }
        }

        public void PlaySound(string soundId) {
            SingletonComponent<com.calnero.sounds.SoundManager>
                        .Instance
                        .PlaySound(soundId);
        }

        #region Unity

        /// <summary>
        /// selfName must be set before base.Awake, which registers this gateway with the mini-game
        /// manager under that name.
        /// </summary>
        protected override void Awake() {
            Instance = this;
            selfName = Minigame.BasketBall;
            base.Awake();
        }

        protected override void OnDestroy() {
            base.OnDestroy();
            Instance = null;
        }
        #endregion Unity

        /// <summary>
        /// Returns null instead of throwing when the settings lookup fails, so callers must check
        /// for null.
        /// </summary>
        public ISetting LoadSettings() {
            try {
                var setting =
                    ManagerBase<MiniGameManager>.Instance.GetSettings<BasketSetting>(Minigame.BasketBall);
                return setting;
            } catch (System.Exception e) {
                Debug.Log("can't load xml!\n" + e);
                return null;
            }
        }
    }
}
