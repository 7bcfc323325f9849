using System;

namespace MiniGames.UI.Effect
{
    /// <summary>
    /// A piece of mini-game UI that shows and hides itself with an effect, telling before and after each.
    /// </summary>
    public interface IShowHideUI
    {
        event Action PostHide;
        event Action PostShow;
        event Action PreHide;
        event Action PreShow;

        bool disableOnStart { get; set; }

        void Hide(bool autoDisable = true);
        void Show();
    }
}
