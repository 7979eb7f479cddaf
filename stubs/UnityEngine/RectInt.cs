// Stand-in for UnityEngine.RectInt: integer rectangle (xMin, yMin = minimum corner).
namespace UnityEngine
{
    public struct RectInt
    {
        /// <summary>
        /// Plain fields here, where Unity's RectInt has properties.
        /// </summary>
        public int x;
        public int y;
        public int width;
        public int height;

        public RectInt(int xMin, int yMin, int width, int height) { x = xMin; y = yMin; this.width = width; this.height = height; }

        public override string ToString() { return "(x:" + x + ", y:" + y + ", width:" + width + ", height:" + height + ")"; }
    }
}
