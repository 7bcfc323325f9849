// Stand-in for the Unity engine: animation (clips and states are kept and timed with the simulated clock; nothing moves).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Animation : Behaviour, IEnumerable
    {
        // One entry per state; a value type, so a copied Animation gets its own states.
        struct StateData
        {
            public string name;
            public AnimationClip clip;
            public bool playing;
            public float startTime;
        }

        List<StateData> states = new List<StateData>();

        public AnimationClip clip { get; set; }

        /// <summary>
        /// This stub only stores the flag and nothing in this class reads it, so the default clip
        /// never starts by itself when the object starts, as it does in Unity.
        /// </summary>
        public bool playAutomatically { get; set; } = true;

        public bool isPlaying
        {
            get
            {
                for (int i = 0; i < states.Count; i++)
                {
                    if (IsRunning(i))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public AnimationState this[string name]
        {
            get { return IndexOf(name) >= 0 ? new AnimationState(this, name) : null; }
        }

        public bool IsPlaying(string name)
        {
            int index = IndexOf(name);
            return index >= 0 && IsRunning(index);
        }

        // Plays the default clip.
        public bool Play()
        {
            return Play(PlayMode.StopSameLayer);
        }

        public bool Play(PlayMode mode)
        {
            if (clip == null)
            {
                return false;
            }
            int index = states.FindIndex(s => ReferenceEquals(s.clip, clip));
            if (index < 0)
            {
                AddClip(clip, clip.name);
                index = states.Count - 1;
            }
            return Play(states[index].name, mode);
        }

        public bool Play(string animation)
        {
            return Play(animation, PlayMode.StopSameLayer);
        }

        // Every state is on the same layer, so either mode stops the others.
        public bool Play(string animation, PlayMode mode)
        {
            int index = IndexOf(animation);
            if (index < 0)
            {
                Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
                return false;
            }
            for (int i = 0; i < states.Count; i++)
            {
                StateData state = states[i];
                state.playing = i == index;
                // The start time of every state is reset here, so playing a state that is already
                // running rewinds it. Unity stops the other states but leaves an already playing
                // state where it is.
                state.startTime = Time.time;
                states[i] = state;
            }
            return true;
        }

        public void Stop()
        {
            for (int i = 0; i < states.Count; i++)
            {
                StopAt(i);
            }
        }

        public void Stop(string name)
        {
            int index = IndexOf(name);
            if (index >= 0)
            {
                StopAt(index);
            }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            var state = new StateData { name = newName, clip = clip };
            int index = IndexOf(newName);
            if (index >= 0)
            {
                states[index] = state;
            }
            else
            {
                states.Add(state);
            }
        }

        public void RemoveClip(string clipName)
        {
            states.RemoveAll(s => s.name == clipName);
        }

        public AnimationClip GetClip(string name)
        {
            int index = IndexOf(name);
            return index >= 0 ? states[index].clip : null;
        }

        public IEnumerator GetEnumerator()
        {
            var list = new List<AnimationState>();
            foreach (StateData state in states)
            {
                list.Add(new AnimationState(this, state.name));
            }
            return list.GetEnumerator();
        }

        int IndexOf(string name)
        {
            return states.FindIndex(s => s.name == name);
        }

        void StopAt(int index)
        {
            StateData state = states[index];
            state.playing = false;
            states[index] = state;
        }

        // A clip that does not loop stops once its length has passed.
        bool IsRunning(int index)
        {
            StateData state = states[index];
            if (!state.playing)
            {
                return false;
            }
            if (state.clip == null || state.clip.wrapMode == WrapMode.Loop)
            {
                return true;
            }
            return Time.time - state.startTime < state.clip.length;
        }

        internal float StateTime(string name)
        {
            int index = IndexOf(name);
            return index >= 0 && states[index].playing ? Time.time - states[index].startTime : 0f;
        }
    }

    // A view of one state of an Animation.
    public sealed class AnimationState
    {
        readonly Animation owner;

        internal AnimationState(Animation owner, string name)
        {
            this.owner = owner;
            this.name = name;
        }

        public string name { get; private set; }

        public AnimationClip clip
        {
            get { return owner.GetClip(name); }
        }

        // Seconds since the state started playing.
        public float time
        {
            // The time is read-only in this stub. Unity also lets time be set, to move a state to
            // a given point.
            get { return owner.StateTime(name); }
        }
    }

    public sealed class AnimationClip : Object
    {
        AnimationEvent[] eventsValue = new AnimationEvent[0];

        // Unity reads it from the clip's data; here it is set by whoever makes the clip.
        public float length { get; set; }

        public bool legacy { get; set; }

        public WrapMode wrapMode { get; set; }

        public AnimationEvent[] events
        {
            get { return (AnimationEvent[])eventsValue.Clone(); }
            set { eventsValue = value == null ? new AnimationEvent[0] : (AnimationEvent[])value.Clone(); }
        }

        // Nothing moves.
        public void SampleAnimation(GameObject go, float time)
        {
        }

        internal override Object CloneObject()
        {
            var copy = (AnimationClip)base.CloneObject();
            copy.eventsValue = (AnimationEvent[])eventsValue.Clone();
            return copy;
        }
    }

    public sealed class AnimationEvent
    {
        public float time { get; set; }

        public string stringParameter { get; set; }
    }

    public class Animator : Behaviour
    {
        readonly HashSet<string> triggers = new HashSet<string>();

        // The trigger is kept; there is no state machine to consume it.
        public void SetTrigger(string name)
        {
            triggers.Add(name);
        }
    }

    public struct Keyframe
    {
        public Keyframe(float time, float value)
            : this(time, value, 0f, 0f)
        {
        }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }

        public float time { get; set; }

        public float value { get; set; }

        public float inTangent { get; set; }

        public float outTangent { get; set; }
    }

    public class AnimationCurve
    {
        Keyframe[] keysValue;

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public Keyframe[] keys
        {
            get { return (Keyframe[])keysValue.Clone(); }
            set
            {
                keysValue = value == null ? new Keyframe[0] : (Keyframe[])value.Clone();
                Array.Sort(keysValue, (a, b) => a.time.CompareTo(b.time));
            }
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float slope = timeEnd == timeStart ? 0f : (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, slope), new Keyframe(timeEnd, valueEnd, slope, 0f));
        }

        // Between two keys the curve follows their tangents as Unity does (a straight line for a Linear curve); outside the keys it holds the end value.
        public float Evaluate(float time)
        {
            if (keysValue.Length == 0)
            {
                return 0f;
            }
            if (time <= keysValue[0].time)
            {
                return keysValue[0].value;
            }
            Keyframe last = keysValue[keysValue.Length - 1];
            if (time >= last.time)
            {
                return last.value;
            }
            int i = 1;
            while (keysValue[i].time < time)
            {
                i++;
            }
            Keyframe a = keysValue[i - 1];
            Keyframe b = keysValue[i];
            float span = b.time - a.time;
            if (span <= 0f)
            {
                return b.value;
            }
            if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent))
            {
                return a.value;
            }
            float t = (time - a.time) / span;
            float t2 = t * t;
            float t3 = t2 * t;
            float m0 = a.outTangent * span;
            float m1 = b.inTangent * span;
            return (2f * t3 - 3f * t2 + 1f) * a.value + (t3 - 2f * t2 + t) * m0 + (-2f * t3 + 3f * t2) * b.value + (t3 - t2) * m1;
        }
    }

    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Loop = 2
    }

    public enum PlayMode
    {
        StopSameLayer = 0,
        StopAll = 4
    }
}
