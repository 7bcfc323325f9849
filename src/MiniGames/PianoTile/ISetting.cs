using System.Collections.Generic;
using UnityEngine;

namespace MiniGames.PianoTile
{
    /// <summary>
    /// The piano tiles' rules: how long a round lasts, the song whose notes the tapped tiles play, and the note sounds.
    /// </summary>
    public interface ISetting
    {
        float gameTime { get; }
        List<string> notes { get; }
        Dictionary<string, AudioClip> noteSounds { get; }
    }
}
