// Stand-in for the Unity engine: the player loop. One call to RunFrame runs one frame with simulated time.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class EngineLoop
    {
        class PendingInvoke
        {
            public MonoBehaviour target;
            public string methodName;
            public float time;
            public float repeatRate;
        }

        static readonly List<GameObject> gameObjects = new List<GameObject>();
        static readonly List<Behaviour> behaviours = new List<Behaviour>();
        static readonly List<(Object target, float time)> pendingDestroys = new List<(Object, float)>();
        static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        static readonly List<Action> frameStartActions = new List<Action>();

        // The simulated length of one frame in seconds.
        public static float FrameStep = 1f / 30f;

        internal static void Register(GameObject go)
        {
            gameObjects.Add(go);
        }

        internal static void Unregister(GameObject go)
        {
            gameObjects.Remove(go);
        }

        internal static void Track(Behaviour behaviour)
        {
            behaviours.Add(behaviour);
        }

        internal static IEnumerable<GameObject> AllGameObjects()
        {
            return gameObjects.Where(go => !go.isDestroyed).ToList();
        }

        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            foreach (GameObject go in AllGameObjects())
            {
                if (!includeInactive && !go.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    yield return go;
                }
                foreach (Component component in go.GetComponents(type))
                {
                    if (includeInactive || !(component is Behaviour behaviour) || behaviour.enabled)
                    {
                        yield return component;
                    }
                }
            }
        }

        internal static void ScheduleDestroy(Object target, float delay)
        {
            pendingDestroys.Add((target, Time.time + delay));
        }

        internal static void AddInvoke(MonoBehaviour target, string methodName, float delay, float repeatRate)
        {
            invokes.Add(new PendingInvoke { target = target, methodName = methodName, time = Time.time + delay, repeatRate = repeatRate });
        }

        internal static void CancelInvoke(MonoBehaviour target, string methodName)
        {
            invokes.RemoveAll(i => i.target == target && (methodName == null || i.methodName == methodName));
        }

        internal static bool IsInvoking(MonoBehaviour target, string methodName)
        {
            return invokes.Exists(i => i.target == target && (methodName == null || i.methodName == methodName));
        }

        // Runs an action at the start of the next frame (scene loads).
        internal static void AtNextFrame(Action action)
        {
            frameStartActions.Add(action);
        }

        static List<MonoBehaviour> LiveBehaviours()
        {
            behaviours.RemoveAll(b => b.isDestroyed);
            return behaviours.OfType<MonoBehaviour>().Where(b => b.isActiveAndEnabled).ToList();
        }

        public static void RunFrame()
        {
            // Each frame advances time by the fixed FrameStep, unlike Unity, which measures how
            // long the frame took.
            Time.Advance(FrameStep);

            List<Action> actions = frameStartActions.ToList();
            frameStartActions.Clear();
            foreach (Action action in actions)
            {
                action();
            }

            foreach (MonoBehaviour behaviour in LiveBehaviours().Where(b => !b.started))
            {
                if (behaviour.isActiveAndEnabled && !behaviour.started)
                {
                    behaviour.started = true;
                    Messages.Call(behaviour, "Start");
                }
            }

            foreach (PendingInvoke invoke in invokes.Where(i => i.time <= Time.time).ToList())
            {
                if (invoke.target == null)
                {
                    invokes.Remove(invoke);
                    continue;
                }
                if (invoke.repeatRate >= 0f)
                {
                    invoke.time += Math.Max(invoke.repeatRate, FrameStep);
                }
                else
                {
                    invokes.Remove(invoke);
                }
                if (invoke.target.isActiveAndEnabled)
                {
                    Messages.Invoke(invoke.target, invoke.methodName, null);
                }
            }

            // No FixedUpdate or physics step runs in this stub, unlike Unity, which runs them
            // before Update.
            RunMessage("Update");
            StepCoroutines(false);
            RunMessage("LateUpdate");
            // End-of-frame coroutines run right after LateUpdate here, while Unity resumes them
            // after the frame has been rendered.
            StepCoroutines(true);

            foreach ((Object target, float time) in pendingDestroys.Where(d => d.time <= Time.time).ToList())
            {
                pendingDestroys.Remove((target, time));
                Object.DestroyImmediate(target);
            }
            Input.EndFrame();
        }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                RunFrame();
            }
        }

        // Runs frames until the condition holds; false if it still does not after maxFrames.
        public static bool RunUntil(Func<bool> condition, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition())
                {
                    return true;
                }
                RunFrame();
            }
            return condition();
        }

        static void RunMessage(string message)
        {
            foreach (MonoBehaviour behaviour in LiveBehaviours())
            {
                if (behaviour.started && behaviour.isActiveAndEnabled)
                {
                    Messages.Call(behaviour, message);
                }
            }
        }

        static void StepCoroutines(bool endOfFrame)
        {
            foreach (MonoBehaviour behaviour in behaviours.OfType<MonoBehaviour>().Where(b => b.coroutines.Count > 0).ToList())
            {
                foreach (Coroutine coroutine in behaviour.coroutines.ToList())
                {
                    if (!coroutine.IsDone && coroutine.IsReady(endOfFrame))
                    {
                        coroutine.Step();
                    }
                }
            }
        }

        // Sends OnApplicationPause to every live behaviour.
        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour behaviour in LiveBehaviours())
            {
                Messages.Send(behaviour, "OnApplicationPause", paused);
            }
        }

        // Sends OnApplicationQuit to every live behaviour and saves the player preferences.
        public static void Quit()
        {
            foreach (MonoBehaviour behaviour in LiveBehaviours())
            {
                Messages.Call(behaviour, "OnApplicationQuit");
            }
            PlayerPrefs.Save();
        }

        // Destroys every object and clears the loop: a fresh start for the player or a test.
        public static void Reset()
        {
            // an OnDestroy may create an object (a manager asked for again): it is destroyed in the next pass
            while (gameObjects.Any(g => g.transform.parent == null))
            {
                foreach (GameObject go in gameObjects.Where(g => g.transform.parent == null).ToList())
                {
                    Object.DestroyImmediate(go);
                }
            }
            gameObjects.Clear();
            behaviours.Clear();
            pendingDestroys.Clear();
            invokes.Clear();
            frameStartActions.Clear();
            Time.Reset();
            SceneManagement.SceneManager.Reset();
            PlayerPrefs.Reload();
        }
    }

    public static class Time
    {
        public static float time { get; private set; }

        public static float deltaTime { get; private set; }

        public static float unscaledTime { get; private set; }

        public static float unscaledDeltaTime { get; private set; }

        public static float realtimeSinceStartup { get; private set; }

        public static float timeSinceLevelLoad
        {
            get { return time - levelLoadTime; }
        }

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float timeScale { get; set; } = 1f;

        public static int frameCount { get; private set; }

        static float levelLoadTime;

        internal static void Advance(float step)
        {
            frameCount++;
            unscaledDeltaTime = step;
            unscaledTime += step;
            // realtimeSinceStartup is simulated and moves only by the step, not by the wall clock
            // as in Unity, so it stands still between calls to RunFrame.
            realtimeSinceStartup += step;
            deltaTime = step * timeScale;
            time += deltaTime;
        }

        internal static void MarkLevelLoad()
        {
            levelLoadTime = time;
        }

        internal static void Reset()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = realtimeSinceStartup = levelLoadTime = 0f;
            frameCount = 0;
            timeScale = 1f;
        }
    }
}
