// Engine stand-in: UnityEngine.Time (the clock of the frames EngineHost runs at a fixed step).
namespace UnityEngine
{
    public static class Time
    {
        internal static float step = EngineHost.FrameStep;
        static float _timeScale = 1f;

        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float smoothDeltaTime { get { return deltaTime; } }
        internal static float levelLoadTime;

        public static float timeScale
        {
            get { return _timeScale; }
            set { _timeScale = value < 0f ? 0f : value; }
        }

        internal static void Advance()
        {
            frameCount++;
            unscaledDeltaTime = step;
            deltaTime = step * _timeScale;
            unscaledTime += step;
            time += deltaTime;
        }

        internal static void Reset()
        {
            frameCount = 0;
            deltaTime = 0f;
            unscaledDeltaTime = 0f;
            time = 0f;
            unscaledTime = 0f;
            levelLoadTime = 0f;
            _timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }
}
