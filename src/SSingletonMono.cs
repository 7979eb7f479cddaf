using UnityEngine;

/// <summary>
/// Base of the scene components SMain and SAudio: Inst is the component itself, set when the
/// scene creates it (AddComponent).
/// </summary>
public class SSingletonMono<T> : MonoBehaviour where T : SSingletonMono<T>
{
    public static T Inst { get; private set; }

    protected SSingletonMono()
    {
        Inst = (T)this;
    }
}
