// Stand-in for the Unity engine: Time (a simulated clock advanced by EngineHost.Step).
namespace UnityEngine
{
    public class Time
    {
        private static double _time;
        private static double _fixedTime;
        private static float _deltaTime;
        private static double _realTime;
        private static bool _inFixedStep;

        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 1f / 60f;
        public static int frameCount { get; private set; }
        public static float time => (float)(_inFixedStep ? _fixedTime : _time);
        public static float deltaTime => _inFixedStep ? fixedDeltaTime : _deltaTime;
        /// <summary>
        /// Advances by the simulated frame time each frame, unlike Unity, where it follows the wall
        /// clock.
        /// </summary>
        public static float realtimeSinceStartup => (float)_realTime;

        internal static void BeginFrame()
        {
            frameCount++;
            _realTime += EngineHost.FrameTime;
            _deltaTime = EngineHost.FrameTime * timeScale;
            _time += _deltaTime;
        }

        internal static bool BeginFixedStep()
        {
            if (_fixedTime + fixedDeltaTime > _time + 1e-6)
            {
                return false;
            }
            _fixedTime += fixedDeltaTime;
            _inFixedStep = true;
            return true;
        }

        internal static void EndFixedStep()
        {
            _inFixedStep = false;
        }

        internal static void ResetClock()
        {
            _time = _fixedTime = _realTime = 0;
            _deltaTime = 0f;
            frameCount = 0;
            timeScale = 1f;
            _inFixedStep = false;
        }
    }
}
