/*
 * Runs a piano tiles round on the hosted timed manager: ResetRound fills a queue of four upcoming
 * rows, each holding a random column from 0 to 3 for its black tile, and restarts the song. While
 * the game is Playing, each left click is turned into a column by its horizontal screen position
 * and passed to Tap. A right tap shifts the queue, adds a new row at the end, plays the next note
 * and raises ScoreChange; a wrong tap plays the wrong sound and ends the round through Finish.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MiniGames.PianoTile
{
    /// <summary>
    /// The piano tiles: rows of tiles come down the columns, each row with one black tile. Tapping the black tile of
    /// the lowest row scores a point and plays the song's next note; tapping another column ends the round.
    /// </summary>
    public class GameManager : HostedGameManager<GameManager, IGateway, ISetting>
    {
        private const int Columns = 4;
        private const int RowsAhead = 4;
        private const string WrongSound = "sfx_minigame_piano_wrong";

        public event Action<int> ScoreChange;

        private AudioSource _audio;
        /// <summary>
        /// _rows[0] is the lowest row, the only one a tap is checked against.
        /// </summary>
        private readonly List<int> _rows = new List<int>();
        private int _note;

        protected override float roundTime
        {
            get { return settings.gameTime; }
        }

        protected override void Awake()
        {
            base.Awake();
            _audio = GetComponent<AudioSource>();
        }

        protected override void ResetRound()
        {
            _rows.Clear();
            while (_rows.Count < RowsAhead)
            {
                _rows.Add(UnityEngine.Random.Range(0, Columns));
            }
            _note = 0;
            if (ScoreChange != null)
            {
                ScoreChange(0);
            }
        }

        protected override void Update()
        {
            base.Update();
            if (gameState == MiniGameState.Playing && Input.GetMouseButtonDown(0))
            {
                // Example: on a 1080-wide screen a click at x 600 gives 600 * 4 / 1080 = 2 after
                // truncation; the clamp keeps a click at or past the right edge in column 3.
                int column = Mathf.Clamp((int)(Input.mousePosition.x * Columns / Screen.width), 0, Columns - 1);
                Tap(column);
            }
        }

        private void Tap(int column)
        {
            if (column != _rows[0])
            {
                gateway.PlaySound(WrongSound);
                Finish();
                return;
            }

            _rows.RemoveAt(0);
            _rows.Add(UnityEngine.Random.Range(0, Columns));
            PlayNextNote();

            score++;
            if (ScoreChange != null)
            {
                ScoreChange(score);
            }
        }

        private void PlayNextNote()
        {
            List<string> notes = settings.notes;
            if (notes == null || notes.Count == 0)
            {
                return;
            }
            AudioClip clip;
            // The note index wraps modulo the song length, so the song loops; a note without a
            // clip stays silent but still moves _note on.
            if (_audio != null && settings.noteSounds != null &&
                settings.noteSounds.TryGetValue(notes[_note % notes.Count], out clip))
            {
                _audio.clip = clip;
                _audio.Play();
            }
            _note++;
        }
    }
}
