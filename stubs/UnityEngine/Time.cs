// Stand-in for UnityEngine.Time: the clock the player loop advances once a frame.
// Game time (time, deltaTime) follows timeScale; realtimeSinceStartup is the wall clock.
using System.Diagnostics;

namespace UnityEngine
{
    public class Time
    {
        internal static Stopwatch s_clock = Stopwatch.StartNew();

        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float realtimeSinceStartup { get { return (float)s_clock.Elapsed.TotalSeconds; } }
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1;

        // Start of a frame lasting dt seconds of real time.
        internal static void NextFrame(float dt)
        {
            frameCount++;
            unscaledTime += dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            s_clock.Restart();
            time = deltaTime = unscaledTime = 0;
            frameCount = 0;
            timeScale = 1;
        }
    }
}
