// Stand-in for Unity's UnityEngine.Time (engine not available): simulated clock advanced by StubEngine.Tick.
using System;

namespace UnityEngine
{
    public static class Time
    {
        static float scale = 1f;

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// Equals time in this stub, whereas Unity's fixedTime moves in whole fixedDeltaTime steps
        /// and can lag behind time.
        /// </summary>
        public static float fixedTime { get { return time; } }
        public static float fixedUnscaledTime { get { return unscaledTime; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        /// <summary>
        /// No smoothing here: this returns deltaTime as is, while Unity averages it over recent
        /// frames.
        /// </summary>
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }
        // simulated, like the rest of the clock, so that runs are repeatable
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static int frameCount { get; private set; }
        public static int renderedFrameCount { get { return frameCount; } }
        public static bool inFixedTimeStep { get; internal set; }
        public static int captureFramerate { get; set; }

        public static float timeScale
        {
            get { return scale; }
            set
            {
                if (value < 0f) throw new ArgumentException("Time.timeScale is out of range. Needs to be between 0 and 100.");
                scale = value;
            }
        }

        static float levelLoadTime;

        internal static void Advance(float step)
        {
            frameCount++;
            unscaledDeltaTime = step;
            unscaledTime += step;
            deltaTime = step * scale;
            time += deltaTime;
        }

        internal static void LevelLoaded() { levelLoadTime = time; }

        internal static void ResetClock()
        {
            time = 0f;
            deltaTime = 0f;
            unscaledTime = 0f;
            unscaledDeltaTime = 0f;
            frameCount = 0;
            levelLoadTime = 0f;
            scale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }
}
