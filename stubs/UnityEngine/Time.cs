// Plain stand-in of Unity's API for running the game without the engine: simulated time, 1/30 s a frame.
namespace UnityEngine
{
    public static class Time
    {
        internal static double timeD, unscaledD;
        static float scale = 1f;
        public static float timeScale { get => scale; set => scale = value < 0 ? 0 : value; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float unscaledTime => (float)unscaledD;
        /// <summary>
        /// This is simulated time, which moves one frame step per frame. In Unity it follows the
        /// wall clock.
        /// </summary>
        public static float realtimeSinceStartup => (float)unscaledD;
        public static int frameCount { get; private set; }
        public static float maximumDeltaTime { get; set; } = 0.33333334f;

        internal static void Advance()
        {
            unscaledDeltaTime = Engine.FrameStep;
            deltaTime = Engine.FrameStep * scale;
            unscaledD += Engine.FrameStep;
            timeD += deltaTime;
            frameCount++;
        }

        internal static void Reset()
        {
            timeD = unscaledD = 0; scale = 1f; deltaTime = unscaledDeltaTime = 0; frameCount = 0; maximumDeltaTime = 0.33333334f;
        }
    }
}
