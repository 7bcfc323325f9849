/*
 * Writes the PianoTile score into the UILabel on this object, either as a bare number or with a
 * "Score:" prefix, depending on onlyNumber.
 */
using UnityEngine;

namespace Evlevo.MiniGames
{
    public class PianoTileScoreUI : global::MiniGames.PianoTile.ScoreUI
    {
        public bool onlyNumber;
        private UILabel scoreText;

        protected override void OnScoreChange(int score)
        {
            if (onlyNumber)
            {
                scoreText.text = score.ToString();
            }
            else
            {
                // A score of 42 becomes "Score: 42".
                scoreText.text = "Score: [[ScoreValue]]".Replace("[[ScoreValue]]", score.ToString());
            }
        }

        protected override void Start()
        {
            base.Start();
            // The label is looked up after base.Start, and OnScoreChange needs it to be set.
            scoreText = GetComponent<UILabel>();
        }
    }
}
