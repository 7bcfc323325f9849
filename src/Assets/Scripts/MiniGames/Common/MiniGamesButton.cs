/*
 * Button that opens one mini game. It stays disabled until that game's data is loaded, either at
 * Start or when MiniGameReady is called for it. On click it logs an event id, then loads the game,
 * or, if it is already the active one, turns the screen to its orientation and opens its landing
 * menu.
 */
using System.Collections;
using System.Collections.Generic;
using FluxCore;
using UnityEngine;

namespace Evlevo.MiniGames {
    public class MiniGameButton : BaseUI, IMiniGameSubscriber {
        public Minigame game;
        private readonly Dictionary<Minigame, int> eventDict = new Dictionary<Minigame, int> {
            {Minigame.BasketBall,   5101000},
            {Minigame.FruitCutter,  5201000},
            {Minigame.PianoTile,    5301000}
        };

        private int GetEventId() {
            // Games missing from eventDict log 0.
            return eventDict.ContainsKey(game) ? eventDict[game] : 0;
        }

        private void GoButtonClicked() {
            SingletonComponent<LogManager>.Instance.logAction(GetEventId());

            if (MiniGameManager.ActiveGameName == game) {
                // Popups are closed and the menu opened only after the orientation change
                // completes.
                Util.FindRoot(false).ChangeOrientation(MiniGameManager.ActiveGameMeta.orientation, () => {
                    PopUpManager.Instance.CloseAllPopUps();
                    MiniGameMenuPopUp.LaunchLandingMenu();
                });
            } else {
                MiniGameManager.Instance.LoadMiniGame(game);
            }
        }

        private IEnumerator Start() {
            if (game == Minigame.None) {
                // Waits for game to be assigned, as when it is set after the button is
                // instantiated.
                yield return new WaitWhile(() => (game == Minigame.None));
            }

            Init();
            GetComponent<UIButton>().isEnabled = MiniGameManager.Instance.Metas[game].isLoaded;
            EventDelegate.Add(GetComponent<UIButton>().onClick, GoButtonClicked);
        }

        #region IMiniGameSubscriber Members

        public void MiniGameReady(Minigame name) {
            if(name == game) { GetComponent<UIButton>().isEnabled = true; }
        }

        public void CancelSubscription() {
            // Removal runs only while the manager is active.
            if(MiniGameManager.IsManagerActive()) MiniGameManager.Instance.RemoveDelegate(this);
        }

        public void Subscribe() {
            MiniGameManager.Instance.AddDelegate(this);
        }

        #endregion
    }
}
