// Stand-in for UnityEngine.Renderer: keeps its settings; draws nothing.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public int sortingOrder { get; set; }
    }
}
