/*
 * Read-only description of one background piece: atlas, name and sprite name.
 */
using UnityEngine;

namespace MiniGames.WheelOfFortune
{
    public interface IBackgroundPart
    {
        string atlasName { get; }

        string name { get; }

        string spriteName { get; }
    }
}
