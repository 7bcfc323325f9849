using System;

namespace MiniGames.UI.Effect
{
    /// <summary>
    /// A UI effect played forward and in reverse, telling before and after each.
    /// </summary>
    public interface IEffectUI
    {
        event Action PostForward;
        event Action PostReverse;
        event Action PreForward;
        event Action PreReverse;

        void Forward();
        void Reverse();
    }
}
