/// <summary>
/// Screen singleton: Inst is made on first use (before SScreen.InitScreens too); InitScreens makes
/// a fresh one for each start.
/// </summary>
public class SSingletonScreen<T> : SScreen where T : SSingletonScreen<T>, new()
{
    static T m_inst;

    public static T Inst
    {
        get
        {
            if (m_inst == null)
                m_inst = new T();
            return m_inst;
        }
    }
}
