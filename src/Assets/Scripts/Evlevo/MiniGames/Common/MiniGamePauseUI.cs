/*
 * Drives the mini-game pause menu. Awake builds the menu from a prefab and wires its buttons, and
 * Start subscribes to the active game's state events. Each state change is cached in _state and
 * decides whether the menu shows or hides. The button handlers check that cached state before they
 * ask the gateway to pause or resume, and every click is logged with a reason code from
 * MiniGameLogHelper.
 */
using System.Collections.Generic;
using FluxCore;
using MiniGames;
using MiniGames.UI.Effect;
using UnityEngine;

namespace Evlevo.MiniGames
{
    public class MiniGamePauseUI : MonoBehaviour
    {
        /// <summary>
        /// Kept parallel to _buttons: index i of both lists is the same button, so the PreShow and
        /// PostShow loops walk them with one count.
        /// </summary>
        private List<IShowHideUI> _buttonAnims;
        private List<GameObject> _buttons;
        private IShowHideUI _pauseAnim;
    
        /// <summary>
        /// Last state received from OnGameStateChange; PauseButton acts only while it is Playing
        /// and ResumeButton only while it is Paused.
        /// </summary>
        private MiniGameState _state;
        private GameObject pauseMenu;
        
        public void PauseButton()
        {
            if( _state != MiniGameState.Playing ) return;
            
            MiniGameManager.ActiveGateway.PauseGame();
            LogManager.Instance.logAction(MiniGameLogHelper.GetReasonCode("PAUSE"), 0, null, null, 0, string.Empty, LogPriority.Low);
        }
    
        public void QuitButton()
        {
            LogManager.Instance.logAction(MiniGameLogHelper.GetReasonCode("PAUSE_QUIT"), 0, null, null, 0, string.Empty, LogPriority.Low);
            // The block flag is switched off before the quit popup is created; ResumeButton is
            // what switches it back on.
            PopUpManager.Instance.MiniGameBlockPopUps = false;
            
            PopUpMeta metaInfo = new PopUpMeta();
            metaInfo.AutoHideUi = false;
            
            PopUpManager.Instance.CreatePopUp("MgQuitPopUp", metaInfo);
        }
    
        public void ResumeButton()
        {
            if( _state != MiniGameState.Paused ) return;
            
            PopUpManager.Instance.MiniGameBlockPopUps = true;
            MiniGameManager.ActiveGateway.ResumeGame();
            LogManager.Instance.logAction(MiniGameLogHelper.GetReasonCode("PAUSE_RESUME"), 0, null, null, 0, string.Empty, LogPriority.Low);
        }
    
        private void Awake()
        {
            // The menu is a separate instance, not a child of this object. It gets MiniGameUiReady
            // so the gateway tracks it during loading, and it is then moved under the center
            // anchor.
            pauseMenu = Instantiate(Resources.Load<GameObject>("Prefabs/MiniGames/Common/PauseMenu")) as GameObject;
            pauseMenu.AddComponent<MiniGameUiReady>();
            SetUIParent(pauseMenu);
            
            // Passing true includes inactive buttons. Only buttons that carry an IShowHideUI are
            // kept for the show animation, while Resume and Quit are wired by name whether or not
            // they have one.
            var buttons = pauseMenu.GetComponentsInChildren<UIButton>(true);
            _buttons = new List<GameObject>();
            _buttonAnims = new List<IShowHideUI>();
            
            for( int i = 0; i < buttons.Length; i++ )
            {
                var anim = buttons[i].GetComponent<IShowHideUI>();
                
                if( anim != null )
                {
                    _buttons.Add(buttons[i].gameObject);
                    _buttonAnims.Add(anim);
                }
                
                if (buttons[i].name == "Resume") EventDelegate.Add(buttons[i].onClick, ResumeButton);
                else if (buttons[i].name == "Quit") EventDelegate.Add(buttons[i].onClick, QuitButton);
            }
            
            _pauseAnim = pauseMenu.GetComponent<IShowHideUI>();
            
            // Before the menu animates in, each animated button is switched off; once the menu has
            // finished showing, each button plays its own show animation, so the buttons appear
            // after the panel.
            _pauseAnim.PreShow += () =>
            {
                for( int i = 0; i < _buttonAnims.Count; i++ )
                {
                    _buttons[i].SetActive(false);
                }
            };
            
            _pauseAnim.PostShow += () =>
            {
                for( int i = 0; i < _buttonAnims.Count; i++ )
                {
                    _buttonAnims[i].Show();
                }
            };
        }
    
        private void OnDestroy()
        {
            // The gateway or its manager may already be gone during teardown, so both are checked
            // before unsubscribing.
            if (MiniGameManager.ActiveGateway != null && MiniGameManager.ActiveGateway.miniGameManager != null)
                MiniGameManager.ActiveGateway.miniGameManager.GameStateChange -= OnGameStateChange;
        }
        
        private void OnGameStateChange(MiniGameState state)
        {
            _state = state;
            // States that are not listed, such as ContinueOffer, only update _state and leave the
            // menu as it is.
            switch (state)
            {
                case MiniGameState.Play:
                    UIManager.Instance.ActivateUI(this.gameObject, new List<UITypes> {UITypes.MinigamePauseButton});
                    break;
    
                case MiniGameState.Playing:
                    // Playing is the only state that passes true as the third argument to
                    // ActivateUI.
                    UIManager.Instance.ActivateUI(this.gameObject, new List<UITypes> {UITypes.MinigamePauseButton},
                        true);
                    break;
    
                case MiniGameState.Paused:
                    UpdateUI(true);
                    UIManager.Instance.ActivateUI(this.gameObject, new List<UITypes> {UITypes.MinigamePauseButton});
                    break;
    
                case MiniGameState.Ready:
                case MiniGameState.RewardShow:
                case MiniGameState.GameOver:
                    // These three states hide the pause menu with Hide(true).
                    UpdateUI(false);
                    UIManager.Instance.ActivateUI(this.gameObject, new List<UITypes> {UITypes.MinigamePauseButton});
                    break;
            }
        }
    
        private void SetUIParent(GameObject go)
        {
            // Despite the variable name, this looks up the Center anchor. If no anchor is found,
            // the error is logged and the menu keeps its prefab transform with no parent.
            UIAnchor bottomLeftAnchor = Util.FindAnchor(UIAnchor.Side.Center);
                
            if (bottomLeftAnchor != null)
            {
                // Position and scale are reset after reparenting, so the menu sits at the anchor's
                // origin at unit scale.
                go.transform.parent = bottomLeftAnchor.transform;
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;
            }
            else
                Debug.LogError("Couldn't find anchor");
        }

        private void Start()
        {
            // The current state is applied at once, so the UI also matches a state that was set
            // before this component started.
            MiniGameManager.ActiveGateway.miniGameManager.GameStateChange += OnGameStateChange;
            OnGameStateChange(MiniGameManager.ActiveGateway.miniGameManager.gameState);
        }
        
        private void UpdateUI(bool isPaused)
        {
            if( isPaused ) _pauseAnim.Show();
            else _pauseAnim.Hide(true);
        }
    }
}
