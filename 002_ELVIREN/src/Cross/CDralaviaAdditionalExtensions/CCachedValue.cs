/*
 * Wraps a value that is built on first access through GetValue or the implicit conversion to T,
 * and is then kept. Assigning CreateValueFunc again makes the next access rebuild it.
 */
using System;
//=================================================================================================
/// <summary>
/// This value will be created, once it is accessed, not sooner.
/// </summary>
public class CCachedValue<T>
{
    //---------------------------------------------------------------------------------------------
    public Func<T> CreateValueFunc { get { return m_CreateValue; } set { m_CreateValue = value; } }

    public CCachedValue()
    {
    }

    public CCachedValue(Func<T> _CreateValue)
    {
        m_CreateValue = _CreateValue;
    }

    //---------------------------------------------------------------------------------------------
    public static implicit operator T(CCachedValue<T> _CachedValue)
    {
        return _CachedValue.GetValue();
    }

    public T GetValue()
    {
        if (m_CreateValue != null)
        {
            // Clearing the factory after the call is what makes later reads return the stored
            // value instead of running it again. If no factory was ever set, default(T) is
            // returned.
            m_Value = m_CreateValue();
            m_CreateValue = null;
        }

        return m_Value;
    }

    //---------------------------------------------------------------------------------------------
    public override string ToString()
    {
        // While the factory is still pending this gives "null" without running it.
        if (m_CreateValue == null)
            return m_Value.ToString();

        return "null";
    }

    //---------------------------------------------------------------------------------------------
    private T m_Value;
    private Func<T> m_CreateValue;
}
