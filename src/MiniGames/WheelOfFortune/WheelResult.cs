/*
 * Mini-game result carrying an integer score and an untyped reward.
 */
namespace MiniGames.WheelOfFortune {
    public class WheelResult : IMiniGameScore {

        public int score { get; set; }

        public object reward;
    }
}
