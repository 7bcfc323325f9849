/*
 * A background set with an id, grouping its parts with a list of part colors.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MiniGames.WheelOfFortune
{
    public interface IBackgroundSet
    {
        List<IBackgroundPart> backgroundParts { get; }

        int id { get; }

        List<IPartColor> partColors { get; }
    }
}
