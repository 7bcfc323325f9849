/*
 * Connects the PianoTile game to the app. It registers itself as the static Instance while alive,
 * exposes the PianoTile GameManager singleton and forwards sound requests to SoundManager. It also
 * returns the PianoTile setting from MiniGameManager, filling its note sounds from the
 * "pianosounds" asset bundle.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using FluxCore;
using com.calnero.sounds;

namespace Evlevo.MiniGames
{
    public class PianoTileGateway : MiniGameGatewayBase, global::MiniGames.PianoTile.IGateway,
        global::MiniGames.IMiniGameGateway<global::MiniGames.PianoTile.ISetting, IMiniGameScore>
    {
        public static PianoTileGateway Instance;

        public override global::MiniGames.IMiniGame miniGameManager
        {
            get { return global::MiniGames.PianoTile.GameManager.Instance; }
        }

        private global::MiniGames.PianoTile.GameManager _gameManager
        {
            get { return global::MiniGames.PianoTile.GameManager.Instance; }
        }

        public void PlaySound(string soundId)
        {
            SoundManager.Instance.PlaySound(soundId, false);
        }

        protected override void Awake()
        {
            Instance = this;
            // Set before base.Awake runs, so anything the base does there sees PianoTile.
            selfName = Minigame.PianoTile;
            base.Awake();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Instance is cleared only after base teardown has finished.
            Instance = null;
        }

        public global::MiniGames.PianoTile.ISetting LoadSettings()
        {
            try
            {
                PianoTileSetting setting = MiniGameManager.Instance.GetSettings<PianoTileSetting>(Minigame.PianoTile);
                // The setting is returned without waiting; noteSounds is filled only when
                // GetAssetBundle calls back, so it may still be empty at return.
                AssetBundleManager.Instance.GetAssetBundle("pianosounds", ab =>
                {
                    setting.noteSounds = new Dictionary<string, AudioClip>();
                    foreach (string assetName in ab.GetAllAssetNames())
                    {
                        // Each clip is keyed by file name without extension; two assets with the
                        // same name would make Add throw.
                        string soundName = Path.GetFileNameWithoutExtension(assetName);
                        AudioClip clip = ab.LoadAsset<AudioClip>(soundName);
                        setting.noteSounds.Add(soundName, clip);
                    }
                }, null);
                return setting;
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                Debug.LogError("Cannot load PianoTileSetting");
                return null;
            }
        }
    }
}
