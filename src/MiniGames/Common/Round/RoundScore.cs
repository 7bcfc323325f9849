namespace MiniGames
{
    /// <summary>
    /// The score a timed mini-game round ends with, as handed to its gateway.
    /// </summary>
    public class RoundScore : IMiniGameScore
    {
        public RoundScore(int score)
        {
            this.score = score;
        }

        public int score { get; private set; }
    }
}
