// Stand-in for UnityEngine.Debug (to the console, or where the host points it) and UnityEngine.Gizmos (draws nothing).
using System;
using System.IO;

namespace UnityEngine
{
    public static class Debug
    {
        internal static TextWriter s_Out = Console.Out;

        static void Write(string prefix, object message)
        {
            // Warnings, errors and exceptions get a text prefix here. Unity keeps the message
            // unchanged and records the log type separately.
            s_Out.WriteLine(prefix + (message == null ? "Null" : message.ToString()));
        }

        public static void Log(object message) { Write(string.Empty, message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        internal static void LogException(Exception exception) { Write("Exception: ", exception); }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
        }
    }
}
