/*
 * Declares the calls a host uses to run a mini game (play, pause, resume, restart, stop), read its
 * final score and answer an offer.
 */
namespace Evlevo.MiniGames
{
    using global::MiniGames;

    public interface IMiniGameGateway
    {
        int FinalScore { get; }
        bool haveOffer { get; }
        IMiniGame miniGameManager { get; }

        void ClearScreen();
        void GiveReward(bool giveBonus);
        void OfferResponse(bool isAccepted);
        void PauseGame();
        void PlayGame();
        void RestartGame();
        void ResumeGame();
        void ReturnToGame();
        void StopGame();
    }
}
