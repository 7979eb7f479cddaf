// Stand-in for UnityEngine.Screen: the game window, on a monitor offering a few fixed resolutions.
namespace UnityEngine
{
    public class Screen
    {
        static readonly Resolution[] s_resolutions =
        {
            new Resolution { width = 1248, height = 768, refreshRate = 60 },
            new Resolution { width = 1280, height = 720, refreshRate = 60 },
            new Resolution { width = 1600, height = 900, refreshRate = 60 },
            new Resolution { width = 1920, height = 1080, refreshRate = 60 },
        };

        public static int width { get; private set; } = 1248;
        public static int height { get; private set; } = 768;
        public static bool fullScreen { get; set; }
        /// <summary>The monitor's (desktop) resolution: the largest one.</summary>
        public static Resolution currentResolution { get { return s_resolutions[s_resolutions.Length - 1]; } }
        public static Resolution[] resolutions { get { return (Resolution[])s_resolutions.Clone(); } }

        /// <summary>
        /// Width, height and fullScreen change at once here, whereas Unity applies a resolution
        /// switch only when the current frame ends.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }

        internal static void Reset()
        {
            SetResolution(1248, 768, false);
        }
    }
}
