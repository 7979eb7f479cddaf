// Stand-in for UnityEngine.Font: a blank font (text is not rendered).
namespace UnityEngine
{
    public class Font : Object
    {
    }
}
