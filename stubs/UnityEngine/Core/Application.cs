// Stand-in for the Unity engine: Application, with its data folders under a folder that the player sets.
using System;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Supplies Application's data folders under a root that SetDataFolder moves, with settable
    /// platform, version and network values, fixed editor and play flags, and an OpenURL and Quit
    /// that only record and log.
    /// </summary>
    public static class Application
    {
        static string dataRoot = Path.Combine(Directory.GetCurrentDirectory(), "data");

        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        // Points every data folder of the application under root (the player's data folder).
        public static void SetDataFolder(string root)
        {
            dataRoot = Path.GetFullPath(root);
            Directory.CreateDirectory(persistentDataPath);
            Directory.CreateDirectory(temporaryCachePath);
            PlayerPrefs.Reload();
        }

        public static string persistentDataPath
        {
            get { return Path.Combine(dataRoot, "persistent"); }
        }

        public static string temporaryCachePath
        {
            get { return Path.Combine(dataRoot, "cache"); }
        }

        public static string dataPath
        {
            get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); }
        }

        public static string streamingAssetsPath
        {
            get { return Path.Combine(dataPath, "StreamingAssets"); }
        }

        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;

        /// <summary>
        /// isEditor is always false and isPlaying is always true here, unlike Unity, where they
        /// follow whether the editor is running and playing.
        /// </summary>
        public static bool isEditor
        {
            get { return false; }
        }

        public static bool isPlaying
        {
            get { return true; }
        }

        public static bool isMobilePlatform
        {
            get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; }
        }

        public static string version { get; set; } = "1.0.0";

        public static int targetFrameRate { get; set; } = -1;

        public static bool runInBackground { get; set; }

        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;

        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;

        public static bool isQuitting { get; private set; }

        public static string LastOpenedUrl { get; private set; }

        // No browser or store opens here: the address is kept and logged.
        public static void OpenURL(string url)
        {
            LastOpenedUrl = url;
            Debug.Log("OpenURL: " + url);
        }

        public static void Quit()
        {
            isQuitting = true;
            Debug.Log("Application.Quit");
        }

        internal static void OnLog(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
        }
    }
}
