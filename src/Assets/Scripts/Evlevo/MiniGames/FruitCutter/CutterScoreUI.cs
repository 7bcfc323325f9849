/*
 * Writes the score into a UILabel, either as the bare number or in a Best line.
 */
using UnityEngine;

namespace Evlevo.MiniGames
{
    public class CutterScoreUI : ScoreUI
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
                // With onlyNumber false, a score of 120 shows as Best: 120, and this text is not
                // localized.
                scoreText.text = "Best: [[ScoreValue]]".Replace("[[ScoreValue]]", score.ToString());
            }
        }

        private void Start()
        {
            Init();
            scoreText = GetComponent<UILabel>();
        }
    }
}
