using System;

/// <summary>
/// a multicast delegate of type T that can be held and combined like an event: "d += Handler" works on a null d
/// (it creates the holder); fire and Invoke give the combined delegate, so "d.Invoke(a, b)" calls every handler.
/// </summary>
public class CDralaviaGenericDelegate<T> where T : Delegate
{
    T m_Delegate;

    public bool Valid { get { return m_Delegate != null; } }

    public T fire { get { return m_Delegate; } }

    public T Invoke { get { return m_Delegate; } }

    public static bool IsValid(CDralaviaGenericDelegate<T> _Delegate)
    {
        return _Delegate != null && _Delegate.Valid;
    }

    public static CDralaviaGenericDelegate<T> operator +(CDralaviaGenericDelegate<T> _Left, T _Right)
    {
        if (_Left == null)
            _Left = new CDralaviaGenericDelegate<T>();
        _Left.m_Delegate = (T)Delegate.Combine(_Left.m_Delegate, _Right);
        return _Left;
    }

    public static CDralaviaGenericDelegate<T> operator -(CDralaviaGenericDelegate<T> _Left, T _Right)
    {
        if (_Left != null)
            _Left.m_Delegate = (T)Delegate.Remove(_Left.m_Delegate, _Right);
        return _Left;
    }
}
