// Stand-in for UnityEngine.Texture2D: a texture of a size; its pixels are neither kept, uploaded nor drawn.
namespace UnityEngine
{
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width;
            this.height = height;
        }

        public void SetPixel(int x, int y, Color color) { }

        public void SetPixels32(int x, int y, int blockWidth, int blockHeight, Color32[] colors) { }

        /// <summary>Uploads to the graphics card in Unity: nothing to do here.</summary>
        public void Apply() { }

        /// <summary>Image encoding is not part of the stand-in (only the editor's export calls it): no bytes.</summary>
        public byte[] EncodeToPNG() { return new byte[0]; }
    }
}
