// Stand-in for UnityEngine.Material: keeps its texture; renders nothing.
namespace UnityEngine
{
    public class Material : Object
    {
        internal Material() { }
        public Material(Material source)
        {
            name = source.name;
            mainTexture = source.mainTexture;
        }

        public Texture mainTexture { get; set; }
    }
}
