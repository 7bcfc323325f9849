/*
 * Gives one background part color, exposed only as a string.
 */
using UnityEngine;

namespace MiniGames.WheelOfFortune
{
    public interface IPartColor
    {
        string color { get; }
    }
}
