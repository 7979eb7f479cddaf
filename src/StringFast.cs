using System.Text;

/// <summary>
/// Text of a GUI label, rebuilt only when it changes: IsModified(key) tells whether the value it
/// is built from differs from the last one.
/// </summary>
public class StringFast
{
    StringBuilder m_sb = new StringBuilder();
    object m_key;

    /// <summary>
    /// Replaces the text with the concatenation of the values.
    /// </summary>
    public void Set(params object[] values)
    {
        m_sb.Clear();
        for (int i = 0; i < values.Length; i++)
            m_sb.Append(values[i]);
    }

    public bool IsModified(int value)
    {
        return IsModifiedKey(value);
    }

    public bool IsModified(string value)
    {
        return IsModifiedKey(value);
    }

    bool IsModifiedKey(object key)
    {
        if (object.Equals(m_key, key))
            return false;
        m_key = key;
        return true;
    }

    public void Replace(string oldValue, string newValue)
    {
        m_sb.Replace(oldValue, newValue);
    }

    public override string ToString()
    {
        return m_sb.ToString();
    }
}
