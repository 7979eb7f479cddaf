// Stand-in for UnityEngine.TextAsset: the content of a text file of the Resources folder.
namespace UnityEngine
{
    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }

        public string text { get; }

        public override string ToString() { return text; }
    }
}
