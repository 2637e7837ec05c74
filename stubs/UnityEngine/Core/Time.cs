// Stand-in for UnityEngine.Time (Unity engine): the frame clock that StandIn.EngineHost advances.
namespace UnityEngine
{
    public static class Time
    {
        private static float timeField;
        private static float deltaField;
        internal static bool inFixedStep;
        internal static float levelLoadTime;

        /// <summary>
        /// Keeps the frame's time inside a fixed step; Unity's Time.time there gives fixedTime
        /// instead.
        /// </summary>
        public static float time { get { return timeField; } }

        public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : deltaField; } }

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static int frameCount { get; private set; }

        public static float timeSinceLevelLoad { get { return timeField - levelLoadTime; } }

        internal static void Advance(float dt)
        {
            frameCount++;
            deltaField = dt;
            timeField += dt;
        }

        internal static void ResetClock()
        {
            timeField = 0f;
            deltaField = 0f;
            levelLoadTime = 0f;
            frameCount = 0;
            inFixedStep = false;
            fixedDeltaTime = 0.02f;
        }
    }
}
