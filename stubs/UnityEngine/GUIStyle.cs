// Stand-in for UnityEngine.GUIStyle: keeps its settings; draws nothing.
namespace UnityEngine
{
    public class GUIStyle
    {
        public GUIStyle() { }
        public Font font { get; set; }
        public TextAnchor alignment { get; set; }
    }
}
