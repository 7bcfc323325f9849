/*
 * Shows one highscore row: on Start it fills whichever of the name, score and rank labels are
 * assigned, then picks a background sprite by rank.
 */
using UnityEngine;

namespace Evlevo.MiniGames
{
    public class HighscoreButtonUI : BaseUI {
        public UISprite backgorund;
        public UILabel evlevoNameLabel;
        public UILabel positionLabel;
        public UILabel scoreLabel;
        /// <summary>
        /// The three internal fields are set by HighScoreLoader right after the row is created,
        /// before Start reads them.
        /// </summary>
        internal string evlevoName;
        internal int position;
        internal int score;

        private void Start() {
            Init();
            if (evlevoNameLabel != null) {
                evlevoNameLabel.text = "Evlevo_" + evlevoName;
            }

            if (scoreLabel != null) {
                scoreLabel.text = score.ToString();
            }

            if (positionLabel != null) {
                positionLabel.text = position.ToString();
            }

            // Ranks 1 to 3 get their own background; every other value, including 0 or negative,
            // gets the fourth.
            switch (position) {
                case 1:
                    backgorund.spriteName = "UI_scoresFirst_bg";
                    break;
                case 2:
                    backgorund.spriteName = "UI_scoresSecond_bg";
                    break;
                case 3:
                    backgorund.spriteName = "UI_scoresThird_bg";
                    break;
                default:
                    backgorund.spriteName = "UI_scoresFourth_bg";
                    break;
            }
        }
    }
}
