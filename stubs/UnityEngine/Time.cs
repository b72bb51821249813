// Stand-in for UnityEngine.Time: simulated time, advanced by the host in fixed 0.02 s frames (so a run is the same
// every time); timeScale scales deltaTime, time and the fixed steps, as in Unity.
namespace UnityEngine
{
    public static class Time
    {
        internal const float FrameStep = 0.02f;

        internal static double s_Time;
        internal static float s_DeltaTime;
        internal static int s_FrameCount;
        internal static bool s_InFixedStep;
        static float s_TimeScale = 1f;

        internal static void Reset()
        {
            s_Time = 0;
            s_DeltaTime = 0f;
            s_FrameCount = 0;
            s_InFixedStep = false;
            s_TimeScale = 1f;
        }

        public static float time { get { return (float)s_Time; } }

        // real time: one frame step per frame, whatever timeScale is (NGUI's tweens run on it)
        public static float realtimeSinceStartup { get { return s_FrameCount * FrameStep; } }

        // inside FixedUpdate this is the fixed step, as in Unity
        public static float deltaTime { get { return s_InFixedStep ? FrameStep : s_DeltaTime; } }

        public static float timeScale
        {
            get { return s_TimeScale; }
            set { s_TimeScale = value < 0f ? 0f : value; }
        }

        internal static int frameCount { get { return s_FrameCount; } }
    }
}
