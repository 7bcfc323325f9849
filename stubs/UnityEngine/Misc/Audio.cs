// Stand-in for the Unity engine: audio (plain stand-ins; nothing is played).
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
    }
}
