/// <summary>
/// Base of the managers: one lazily created instance, and the life cycle SMain drives
/// (InitBase once, UpdateSimuBase per simulation step when not paused, UpdateBase per frame).
/// </summary>
public class SSingleton<T> where T : SSingleton<T>, new()
{
    public static T m_instance;

    public static T Inst
    {
        get
        {
            if (m_instance == null)
                m_instance = new T();
            return m_instance;
        }
    }

    public void InitBase()
    {
        OnInit();
    }

    public void UpdateBase()
    {
        OnUpdate();
    }

    public void UpdateSimuBase()
    {
        OnUpdateSimu();
    }

    protected virtual void OnInit() { }
    protected virtual void OnUpdate() { }
    protected virtual void OnUpdateSimu() { }
}
