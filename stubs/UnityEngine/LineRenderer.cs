// Stand-in for UnityEngine.LineRenderer: takes its points; keeps and draws nothing.
namespace UnityEngine
{
    public class LineRenderer : Renderer
    {
        public void SetVertexCount(int count) { }

        public void SetPosition(int index, Vector3 position) { }
    }
}
