// Stand-in for the Unity engine: audio (plain stand-ins; nothing is played).
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
    }

    // Keeps what the code sets; Play marks it playing until Stop (a non-looping source stays "playing" until stopped,
    // as nothing is heard to end).
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool mute;
        public float volume = 1f;
        public bool playOnAwake = true;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }
}
