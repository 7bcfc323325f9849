namespace MiniGames
{
    /// <summary>
    /// What a mini-game asks of the game that hosts it: its settings, sounds, the answer to a continue offer
    /// and the handling of its result.
    /// </summary>
    public interface IMiniGameGateway<TSetting, TScore> where TScore : IMiniGameScore
    {
        bool haveOffer { get; }

        TSetting LoadSettings();
        void OfferResponse(bool isAccepted);
        void OnGameResult(TScore result);
        void PlaySound(string soundId);
    }
}
