// Stand-in for UnityEngine.LineRenderer: keeps its points; draws nothing.
namespace UnityEngine
{
    public class LineRenderer : Renderer
    {
        Vector3[] m_positions = new Vector3[0];

        public int positionCount { get { return m_positions.Length; } }

        public void SetVertexCount(int count)
        {
            System.Array.Resize(ref m_positions, count);
        }

        public void SetPosition(int index, Vector3 position)
        {
            m_positions[index] = position;
        }

        public Vector3 GetPosition(int index)
        {
            return m_positions[index];
        }
    }
}
