// Stand-in for UnityEngine.Texture2D: a texture whose pixels are kept (blank until set); nothing is uploaded or drawn.
namespace UnityEngine
{
    public class Texture2D : Texture
    {
        Color[] m_pixels;

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width;
            this.height = height;
            this.format = format;
        }

        public TextureFormat format { get; }

        Color[] Pixels
        {
            get
            {
                if (m_pixels == null)
                    m_pixels = new Color[width * height];
                return m_pixels;
            }
        }

        public Color GetPixel(int x, int y)
        {
            return Pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && x < width && y >= 0 && y < height)
                Pixels[y * width + x] = color;
        }

        public void SetPixels32(int x, int y, int blockWidth, int blockHeight, Color32[] colors)
        {
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                    Pixels[(y + j) * width + x + i] = colors[j * blockWidth + i];
        }

        /// <summary>Uploads to the graphics card in Unity: nothing to do here.</summary>
        public void Apply() { }

        /// <summary>Image encoding is not part of the stand-in (only the editor's export calls it): no bytes.</summary>
        public byte[] EncodeToPNG() { return new byte[0]; }
    }
}
