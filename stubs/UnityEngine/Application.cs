// Stand-in for Unity's Application (Unity is not available here): data/persistent/streaming paths from environment variables with working defaults, a desktop platform, the log event, Quit sets a flag.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        WindowsPlayer = 2,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        WindowsEditor = 7
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        /// <summary>Stand-in only: set once Quit has been called (the process is not ended).</summary>
        public static bool QuitRequested { get; private set; }

        /// <summary>A writable folder: env UNITY_PERSISTENT_DATA_PATH, else a folder under the system temp dir.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Path.GetTempPath(), "TowerDefence", "persistent");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>Env UNITY_DATA_PATH, else the program folder.</summary>
        public static string dataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_DATA_PATH");
                return string.IsNullOrEmpty(path) ? AppContext.BaseDirectory.TrimEnd('/', '\\') : path;
            }
        }

        /// <summary>Env UNITY_STREAMING_ASSETS_PATH, else dataPath/StreamingAssets.</summary>
        public static string streamingAssetsPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_STREAMING_ASSETS_PATH");
                return string.IsNullOrEmpty(path) ? Path.Combine(dataPath, "StreamingAssets") : path;
            }
        }

        /// <summary>A desktop player, never a mobile platform.</summary>
        public static RuntimePlatform platform
        {
            get { return OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : RuntimePlatform.LinuxPlayer; }
        }

        public static void Quit()
        {
            QuitRequested = true;
        }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            LogCallback handler = logMessageReceived;
            if (handler == null)
            {
                return;
            }
            try
            {
                handler(condition, stackTrace, type);
            }
            catch (Exception e)
            {
                Console.Out.WriteLine("[Exception] in logMessageReceived handler: " + e.Message);
            }
        }

        internal static void Reset()
        {
            QuitRequested = false;
        }
    }
}
