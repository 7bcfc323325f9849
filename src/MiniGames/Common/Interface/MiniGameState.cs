namespace MiniGames
{
    /// <summary>
    /// Where a mini-game is in its round: from unloaded, through selection, countdown and play, to its results.
    /// </summary>
    public enum MiniGameState
    {
        Unloaded,
        Idle,
        Selection,
        Ready,
        Play,
        Playing,
        Paused,
        ContinueOffer,
        GameOver,
        RewardShow,
        Results,
        Ended
    }
}
