/*
 * Plays sounds by id from a SoundCollection read during initialization, giving each id its own
 * AudioSource on this object, created on first play and reused afterwards. The on/off choices for
 * effects and music live only in PlayerPrefs and are read at every play, so a sound of a
 * switched-off type is skipped outright. Background music is the collection's first Music entry,
 * looped, started once the manager is ready and again whenever music is switched back on.
 */
using System.Collections;
using System.Collections.Generic;
using com.calnero.managers;
using FluxCore;
using UnityEngine;

namespace com.calnero.sounds
{
    /// <summary>
    /// Plays the game's sounds by id (from the Sounds collection) on audio sources of its own, one per sound.
    /// Sound effects and music are switched on and off separately, and the choice is kept in PlayerPrefs.
    /// The first music of the collection plays, looping, as background music.
    /// </summary>
    public class SoundManager : BaseManager<SoundManager>
    {
        /// <summary>
        /// Stored as 1 for on and 0 for off; the getters default to 1, so both kinds are on until
        /// the player switches one off.
        /// </summary>
        private const string SoundEnableKey = "SoundEnable";
        private const string MusicEnableKey = "MusicEnable";

        private SoundCollection soundCollection;
        private readonly Dictionary<string, AudioSource> sources = new Dictionary<string, AudioSource>();

        public bool SoundEnable
        {
            get { return PlayerPrefs.GetInt(SoundEnableKey, 1) == 1; }
            set
            {
                PlayerPrefs.SetInt(SoundEnableKey, value ? 1 : 0);
                PlayerPrefs.Save();
                // Switching effects off stops the effect sources already playing; switching them
                // on plays nothing, so only later calls are heard.
                if (!value)
                {
                    StopAll(SoundType.Sfx);
                }
            }
        }

        public bool MusicEnable
        {
            get { return PlayerPrefs.GetInt(MusicEnableKey, 1) == 1; }
            set
            {
                PlayerPrefs.SetInt(MusicEnableKey, value ? 1 : 0);
                PlayerPrefs.Save();
                if (value)
                {
                    PlayBackgroundMusic();
                }
                else
                {
                    StopAll(SoundType.Music);
                }
            }
        }

        /// <summary>
        /// The order matters: the collection must be read before PlayBackgroundMusic, which does
        /// nothing while soundCollection is still null, and SetManagerReady comes only after every
        /// pending asset has arrived.
        /// </summary>
        protected override IEnumerator InitializeManager()
        {
            yield return AssetBundleManager.WaitForActivation();

            ReadCollection<SoundCollection>("Sounds", collection => soundCollection = collection);
            yield return new WaitWhile(IsWaitingAnyAsset);

            SetManagerReady();
            PlayBackgroundMusic();
        }

        /// <summary>
        /// Plays the sound with this id; an id the collection does not know is logged.
        /// </summary>
        public void PlaySound(string soundId, bool loop = false)
        {
            // Before the collection is read every id counts as unknown, so calls made that early
            // are logged and dropped.
            SoundInfo sound = soundCollection != null ? soundCollection.GetSound(soundId) : null;
            if (sound == null)
            {
                SingletonComponent<LogManager>.Instance.logWarning("Unknown sound: " + soundId, LogPriority.Low, "SoundManager", "PlaySound");
                return;
            }
            Play(sound, loop);
        }

        /// <summary>
        /// Plays the sound with this id if the collection has one (ids that come from data may have no sound).
        /// </summary>
        public void PlaySoundIfExists(string soundId, bool loop = false)
        {
            SoundInfo sound = soundCollection != null ? soundCollection.GetSound(soundId) : null;
            if (sound != null)
            {
                Play(sound, loop);
            }
        }

        public void StopSound(string soundId)
        {
            AudioSource source;
            if (soundId != null && sources.TryGetValue(soundId, out source) && source != null)
            {
                source.Stop();
            }
        }

        private bool IsSoundPlaying(string soundId)
        {
            AudioSource source;
            return soundId != null && sources.TryGetValue(soundId, out source) && source != null && source.isPlaying;
        }

        private void Play(SoundInfo sound, bool loop)
        {
            bool isEnabled = sound.Type == SoundType.Music ? MusicEnable : SoundEnable;
            if (!isEnabled)
            {
                return;
            }

            AudioSource source;
            // A missing entry or a destroyed component (Unity's == null) gets a fresh source whose
            // clip is loaded from Resources/Sounds/ plus the id; replaying an id restarts that
            // same source, so one id never overlaps itself.
            if (!sources.TryGetValue(sound.Id, out source) || source == null)
            {
                source = gameObject.AddComponent<AudioSource>();
                source.playOnAwake = false;
                source.clip = Resources.Load<AudioClip>("Sounds/" + sound.Id);
                sources[sound.Id] = source;
            }
            // Loop and volume are set on each play, so the latest call decides them for that
            // source.
            source.loop = loop;
            source.volume = sound.Volume;
            source.Play();
        }

        private void PlayBackgroundMusic()
        {
            SoundInfo music = soundCollection != null ? soundCollection.GetFirstSoundOfType(SoundType.Music) : null;
            // The playing check keeps a re-enable of music from restarting the track from the
            // beginning.
            if (music != null && !IsSoundPlaying(music.Id))
            {
                Play(music, true);
            }
        }

        private void StopAll(SoundType type)
        {
            // sources only gains entries in Play, which needs a loaded collection, so
            // soundCollection is set whenever this loop body runs.
            foreach (KeyValuePair<string, AudioSource> pair in sources)
            {
                SoundInfo sound = soundCollection.GetSound(pair.Key);
                if (sound != null && sound.Type == type && pair.Value != null)
                {
                    pair.Value.Stop();
                }
            }
        }
    }
}
