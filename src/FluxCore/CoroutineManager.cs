using System;
using System.Collections;

namespace FluxCore
{
    /// <summary>
    /// Runs coroutines for code that is not a behaviour itself: wait calls back after some seconds of game time.
    /// </summary>
    public class CoroutineManager : SingletonComponent<CoroutineManager>
    {
        public void wait(float seconds, Action callback)
        {
            StartCoroutine(Util.CallAfterNSeconds(seconds, callback));
        }
    }
}
