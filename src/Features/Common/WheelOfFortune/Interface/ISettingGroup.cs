/*
 * Holds all wheel configurations and background sets, exposing the active configuration plus
 * lookups of background parts by name and slice colors by index.
 */
namespace MiniGames.WheelOfFortune
{
    using System.Collections.Generic;
    using UnityEngine;

    public interface ISettingGroup
    {
        ISetting active { get; }
        List<IBackgroundSet> backgroundSets { get; }
        List<ISetting> settings { get; }
        IBackgroundPart GetBackgroundPart(string name);
        Color GetPieceColor(int index);
    }
}
