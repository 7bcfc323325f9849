// Stand-in for the Unity engine: coroutines and the yield instructions they wait on, resumed by the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object waitingOn;
        float resumeTime;
        int yieldFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
            MethodName = routine.GetType().Name.Split('>')[0].TrimStart('<');
        }

        internal string MethodName { get; }

        public bool IsDone { get; private set; }

        internal bool Runs(IEnumerator routine)
        {
            return stack.Contains(routine);
        }

        internal void Stop()
        {
            IsDone = true;
            owner.coroutines.Remove(this);
        }

        internal bool WaitsForEndOfFrame
        {
            get { return waitingOn is WaitForEndOfFrame; }
        }

        // Whether what the coroutine waits on is over at this point of the frame.
        internal bool IsReady(bool endOfFrame)
        {
            if (!endOfFrame && yieldFrame == Time.frameCount)
            {
                return false;
            }
            switch (waitingOn)
            {
                case WaitForEndOfFrame _:
                    return endOfFrame;
                case WaitForSeconds _:
                    return Time.time >= resumeTime;
                case WaitForSecondsRealtime _:
                    return Time.realtimeSinceStartup >= resumeTime;
                case CustomYieldInstruction custom:
                    return !custom.keepWaiting;
                case Coroutine other:
                    return other.IsDone;
                case AsyncOperation operation:
                    return operation.isDone;
                default:
                    return !endOfFrame;
            }
        }

        // Runs the coroutine until its next yield.
        internal void Step()
        {
            while (!IsDone)
            {
                if (owner.isDestroyed)
                {
                    Stop();
                    return;
                }
                IEnumerator top = stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (!moved)
                {
                    stack.Pop();
                    if (stack.Count == 0)
                    {
                        Stop();
                        return;
                    }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested && !(current is CustomYieldInstruction))
                {
                    stack.Push(nested);
                    continue;
                }
                waitingOn = current;
                yieldFrame = Time.frameCount;
                if (current is WaitForSeconds seconds)
                {
                    resumeTime = Time.time + seconds.seconds;
                }
                else if (current is WaitForSecondsRealtime realtime)
                {
                    resumeTime = Time.realtimeSinceStartup + realtime.waitTime;
                }
                return;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>
    /// This stub gives WaitForFixedUpdate no handling of its own. IsReady treats it like a null
    /// yield, so the coroutine resumes in the next frame's Update pass, while Unity resumes it
    /// after the next FixedUpdate.
    /// </summary>
    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public virtual void Reset()
        {
        }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        public float waitTime { get; set; }

        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
        }

        /// <summary>
        /// keepWaiting is always false in this stub, unlike Unity, where it stays true until
        /// waitTime seconds of real time have passed. Here the wait is timed only by Coroutine.Step
        /// and IsReady through resumeTime.
        /// </summary>
        public override bool keepWaiting
        {
            get { return false; }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return !predicate(); }
        }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;

        public WaitWhile(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return predicate(); }
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }

        public float progress { get; internal set; }

        public bool allowSceneActivation { get; set; } = true;

        public int priority { get; set; }

        public event Action<AsyncOperation> completed;

        internal void Complete()
        {
            progress = 1f;
            isDone = true;
            completed?.Invoke(this);
        }
    }
}
