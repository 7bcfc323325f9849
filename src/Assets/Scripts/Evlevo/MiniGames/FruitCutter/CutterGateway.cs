/*
 * Connects Fruit Cutter to the shared mini-game layer: it exposes the Fruit Cutter GameManager
 * singleton as miniGameManager, plays sounds and loads the game's settings.
 */
using System;
using FluxCore;
using MiniGames;
using UnityEngine;
using com.calnero.sounds;

namespace Evlevo.MiniGames
{
    public class CutterGateway : MiniGameGatewayBase, ICutterGateway
    {
        public static CutterGateway Instance;

        public override IMiniGame miniGameManager => global::MiniGames.FruitCutter.GameManager.Instance;
        private global::MiniGames.FruitCutter.GameManager _gameManager   => global::MiniGames.FruitCutter.GameManager.Instance;
        
        public void PlaySound(string soundId)
        {
            SoundManager.Instance.PlaySound(soundId);
        }

        protected override void Awake()
        {
            // Instance and selfName are set before base.Awake, so both are in place while the base
            // class initialises; OnDestroy clears Instance only after the base teardown.
            Instance = this;
            selfName = Minigame.FruitCutter;

            base.Awake();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            Instance = null;
        }

        public global::MiniGames.FruitCutter.ISetting LoadSettings()
        {
            try
            {
                // Any exception while loading is logged and turned into null, so callers must
                // check the result.
                global::MiniGames.FruitCutter.ISetting setting = ManagerBase<MiniGameManager>.Instance.GetSettings<CutterSetting>(Minigame.FruitCutter);
                return setting;
            }
            catch (Exception e)
            {
                Debug.Log("can't load xml!\n" + e);
                return null;
            }
        }
    }
}
