// Stand-in for the Unity engine: the enums the scripts name (with Unity's numbers) and the Touch struct Input hands out.
namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Space = 32,
        KeypadEnter = 271,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        LeftShift = 304
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    /// <summary>
    /// Unity's Touch also carries tap count, delta time, pressure and more; this one holds only
    /// these four values.
    /// </summary>
    public struct Touch
    {
        public int fingerId { get; set; }

        public Vector2 position { get; set; }

        public Vector2 deltaPosition { get; set; }

        public TouchPhase phase { get; set; }
    }

    public enum ScreenOrientation
    {
        Portrait = 1,
        LandscapeLeft = 3
    }

    public enum RuntimePlatform
    {
        IPhonePlayer = 8,
        Android = 11
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaLocalAreaNetwork = 2
    }

    public enum ThreadPriority
    {
        Low = 0,
        BelowNormal = 1,
        High = 4
    }

    public enum SystemLanguage
    {
        English = 10
    }

    public enum TextAnchor
    {
        UpperLeft = 0
    }

    public enum TextureFormat
    {
        RGB24 = 3,
        ARGB32 = 5
    }
}
