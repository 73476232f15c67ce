// Stand-in for Unity's Time (Unity is not available here): a virtual clock advanced by StandIn.Step; scaled time stops at timeScale 0, realtimeSinceStartup is unscaled.
namespace UnityEngine
{
    public static class Time
    {
        internal static double s_Time;
        internal static double s_FixedTime;
        internal static double s_RealTime;
        internal static float s_DeltaTime;
        internal static float s_FixedDeltaTime = 0.02f;
        internal static float s_TimeScale = 1f;
        internal static int s_FrameCount;

        /// <summary>Scaled game time at the start of this frame.</summary>
        public static float time
        {
            get { return (float)s_Time; }
        }

        public static float deltaTime
        {
            get { return s_DeltaTime; }
        }

        public static float fixedTime
        {
            get { return (float)s_FixedTime; }
        }

        public static float fixedDeltaTime
        {
            get { return s_FixedDeltaTime; }
        }

        /// <summary>Unscaled virtual time since the stand-in started (or was reset).</summary>
        public static float realtimeSinceStartup
        {
            get { return (float)s_RealTime; }
        }

        public static float timeScale
        {
            get { return s_TimeScale; }
            set { s_TimeScale = value < 0f ? 0f : value; }
        }

        public static int frameCount
        {
            get { return s_FrameCount; }
        }

        internal static void Reset()
        {
            s_Time = 0;
            s_FixedTime = 0;
            s_RealTime = 0;
            s_DeltaTime = 0f;
            s_FixedDeltaTime = 0.02f;
            s_TimeScale = 1f;
            s_FrameCount = 0;
        }
    }
}
