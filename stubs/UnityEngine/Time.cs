// Part of the stand-in for the Unity 4 engine (UnityEngine.dll): Time, Screen and the keyboard/sleep settings.
using System;
using System.Diagnostics;

namespace UnityEngine
{
    public static class Time
    {
        private static Stopwatch s_clock = Stopwatch.StartNew();
        private static float s_deltaTime;
        private static float s_unscaledDeltaTime;
        private static float s_time;
        private static float s_unscaledTime;
        private static int s_frameCount;
        private static float s_timeScale = 1f;

        public static float deltaTime { get { return s_deltaTime; } }
        public static float unscaledDeltaTime { get { return s_unscaledDeltaTime; } }
        /// <summary>
        /// Gives the raw scaled deltaTime, unlike Unity, which smooths it over recent frames.
        /// </summary>
        public static float smoothDeltaTime { get { return s_deltaTime; } }
        public static float time { get { return s_time; } }
        public static float unscaledTime { get { return s_unscaledTime; } }
        /// <summary>
        /// Only Reset sets this back to zero, unlike Unity, which restarts it on each level load.
        /// </summary>
        public static float timeSinceLevelLoad { get { return s_time; } }
        public static int frameCount { get { return s_frameCount; } }
        public static float realtimeSinceStartup { get { return (float)s_clock.Elapsed.TotalSeconds; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float maximumDeltaTime { get; set; } = 0.3333333f;

        public static float timeScale
        {
            get { return s_timeScale; }
            set { s_timeScale = value; }
        }

        internal static void Advance(float deltaTime)
        {
            s_unscaledDeltaTime = deltaTime;
            // The step is not capped at maximumDeltaTime, unlike Unity, which clamps deltaTime to
            // that value.
            s_deltaTime = deltaTime * s_timeScale;
            s_unscaledTime += deltaTime;
            s_time += s_deltaTime;
            s_frameCount++;
        }

        internal static void Reset()
        {
            s_deltaTime = 0f;
            s_unscaledDeltaTime = 0f;
            s_time = 0f;
            s_unscaledTime = 0f;
            s_frameCount = 0;
            s_timeScale = 1f;
            s_clock.Restart();
        }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }

        public override string ToString()
        {
            return width + " x " + height + " @ " + refreshRate + "Hz";
        }
    }

    public static class Screen
    {
        private static Resolution s_resolution = new Resolution { width = 1024, height = 768, refreshRate = 60 };

        public static int width { get { return s_resolution.width; } }
        public static int height { get { return s_resolution.height; } }
        public static Resolution currentResolution { get { return s_resolution; } }
        public static Resolution[] resolutions { get { return new Resolution[] { s_resolution }; } }
        public static bool fullScreen { get; set; }
        public static float dpi { get; set; } = 96f;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static bool showCursor { get; set; } = true;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            s_resolution.width = width;
            s_resolution.height = height;
            fullScreen = fullscreen;
        }

        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
        {
            SetResolution(width, height, fullscreen);
            if (preferredRefreshRate > 0)
            {
                s_resolution.refreshRate = preferredRefreshRate;
            }
        }
    }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public sealed class TouchScreenKeyboard
    {
        public static bool hideInput { get; set; }
    }
}
