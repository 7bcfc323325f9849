/*
 * Contract for the wheel's host, covering checking and spending a price, paying a reward and
 * announcing setting changes.
 */
namespace MiniGames.WheelOfFortune
{
    using System;

    public interface IWheelOfFortuneGateway : IMiniGameGateway<ISettingGroup, IMiniGameScore>
    {
        event Action SettingChange;

        bool CheckCurrency(object price);
        void GiveReward(object reward);
        bool UseCurreny(object price);
    }
}
