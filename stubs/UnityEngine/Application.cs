// Stand-in for UnityEngine.Application, RuntimePlatform and SystemInfo: an Android phone. Quit asks the host to
// end; OpenURL logs the URL; persistentDataPath is UNITY_PERSISTENT_DATA_PATH, else a folder under the home
// (or temp) folder.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        IPhonePlayer = 8,
        Android = 11
    }

    public static class Application
    {
        internal static bool s_QuitRequested;
        internal static string s_PersistentDataPath;
        internal static string s_LastURL;

        internal static void Reset()
        {
            s_QuitRequested = false;
            s_LastURL = null;
        }

        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

        public static string persistentDataPath
        {
            get
            {
                string path = s_PersistentDataPath;
                if (string.IsNullOrEmpty(path))
                {
                    path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                }
                if (string.IsNullOrEmpty(path))
                {
                    string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                    path = Path.Combine(string.IsNullOrEmpty(home) ? Path.GetTempPath() : home, ".unity-player", "files");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        // the folder the game was installed in
        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }

        // kept only: the host runs fixed simulated frames
        public static int targetFrameRate { get; set; }

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            s_QuitRequested = true;
        }

        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL " + url);
            s_LastURL = url;
        }
    }

    public static class SystemInfo
    {
        // a fixed id for this stand-in device
        public static string deviceUniqueIdentifier { get { return "00000000000000000000000000000000"; } }
    }
}
