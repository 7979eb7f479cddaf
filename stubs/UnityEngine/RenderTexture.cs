// Stand-in for UnityEngine.RenderTexture: a camera target; keeps its settings, renders nothing.
namespace UnityEngine
{
    public class RenderTexture : Texture
    {
        bool m_created;

        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.ARGB32) { }
        /// <summary>
        /// The depth and format arguments are dropped here, whereas Unity keeps them in the
        /// texture's depth and format.
        /// </summary>
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width;
            this.height = height;
        }

        public bool isPowerOfTwo { get; set; }
        public bool IsCreated() { return m_created; }
        public void Release() { m_created = false; }
        public bool Create() { m_created = true; return true; }
    }
}
