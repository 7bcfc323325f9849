// Stand-in for the Unity engine: particle systems (plain stand-ins that keep the values set; nothing is emitted).
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        bool playing;

        public bool loop { get; set; } = true;

        public bool playOnAwake { get; set; } = true;

        public float duration { get; set; } = 5f;

        public float time { get; set; }

        public bool isPlaying
        {
            get { return playing; }
        }

        public void Play()
        {
            Play(true);
        }

        public void Play(bool withChildren)
        {
            foreach (ParticleSystem system in Affected(withChildren))
            {
                system.playing = true;
            }
        }

        public void Stop()
        {
            Stop(true);
        }

        public void Stop(bool withChildren)
        {
            foreach (ParticleSystem system in Affected(withChildren))
            {
                system.playing = false;
                system.time = 0f;
            }
        }

        // Nothing is emitted, so there are no particles to remove: the system goes back to its start.
        public void Clear(bool withChildren)
        {
            foreach (ParticleSystem system in Affected(withChildren))
            {
                system.time = 0f;
            }
        }

        ParticleSystem[] Affected(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }
    }

    public sealed class ParticleSystemRenderer : Renderer
    {
    }
}
