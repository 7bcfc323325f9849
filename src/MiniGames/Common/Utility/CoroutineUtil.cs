using System;
using System.Collections;
using UnityEngine;

namespace MiniGames.Utility
{
    /// <summary>
    /// Waits that run on real time, so they go on while a paused mini-game has its time scale at zero.
    /// </summary>
    public static class CoroutineUtil
    {
        public static IEnumerator WaitForRealSeconds(float seconds)
        {
            float end = Time.realtimeSinceStartup + seconds;
            while (Time.realtimeSinceStartup < end)
            {
                yield return null;
            }
        }

        public static IEnumerator WaitForRealSecond(MonoBehaviour owner, float seconds, Action callback)
        {
            yield return owner.StartCoroutine(WaitForRealSeconds(seconds));
            if (callback != null)
            {
                callback();
            }
        }
    }
}
