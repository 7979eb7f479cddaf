// Stand-in for UnityEngine.QualitySettings: keeps the values set.
namespace UnityEngine
{
    public class QualitySettings
    {
        public static int antiAliasing { get; set; }
        public static int vSyncCount { get; set; } = 1;

        internal static void Reset()
        {
            antiAliasing = 0;
            vSyncCount = 1;
        }
    }
}
