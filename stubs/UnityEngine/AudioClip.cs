// Stand-in for UnityEngine.AudioClip: a blank sound (no samples, length 0).
namespace UnityEngine
{
    public class AudioClip : Object
    {
        internal AudioClip() { }

        public float length { get; internal set; }
    }
}
