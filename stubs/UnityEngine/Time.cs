// Stand-in for Unity's engine (UnityEngine): virtual time advanced a fixed step per frame.
namespace UnityEngine
{
    public static class Time
    {
        /// <summary>Seconds of one frame; the host may change it.</summary>
        public static float FrameStep = 1f / 30f;

        public static float timeScale { get; set; } = 1f;
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float realtimeSinceStartup => unscaledTime;
        public static float timeSinceLevelLoad => time - LevelLoadTime;
        public static int frameCount { get; internal set; }
        internal static float LevelLoadTime;

        internal static void Advance()
        {
            frameCount++;
            deltaTime = FrameStep * timeScale;
            unscaledTime += FrameStep;
            time += deltaTime;
        }

        internal static void Reset()
        {
            timeScale = 1; deltaTime = time = unscaledTime = LevelLoadTime = 0; frameCount = 0;
        }
    }
}
