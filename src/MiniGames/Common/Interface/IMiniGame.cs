using System;

namespace MiniGames
{
    /// <summary>
    /// A mini-game's own game manager, as its gateway and the shared mini-game UI drive and watch it.
    /// </summary>
    public interface IMiniGame
    {
        event Action<int> Countdown;
        event Action<IMiniGameScore> GameResult;
        event Action<MiniGameState> GameStateChange;

        MiniGameState gameState { get; }

        void ClearScreen();
        void OfferResponse(bool isAccepted);
        void PauseGame();
        void PlayGame();
        void ResumeGame();
        void StopGame(bool showResult);
    }
}
