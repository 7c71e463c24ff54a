// Stands in for the Unity engine: Application (the PC player; persistentDataPath is set by the host and tests).
using System;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, persistentDataPath can be set here, OpenURL only prints the URL, and Quit
    /// never ends the process.
    /// </summary>
    public static class Application
    {
        static string _dataPath;
        public static string persistentDataPath
        {
            get => _dataPath ??= Path.Combine(Path.GetTempPath(), "unity-player-data");
            set { _dataPath = value; PlayerPrefs.ResetCache(); }
        }
        public static bool isPlaying => true;
        public static string version => "1.0";
        public static int targetFrameRate { get; set; } = -1;
        public static bool isQuitting { get; private set; }

        public static void Quit()
        {
            if (isQuitting) return;
            isQuitting = true;
            Engine.SendLive("OnApplicationQuit", null);
        }
        public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
        internal static void ResetAll() => isQuitting = false;
    }
}
