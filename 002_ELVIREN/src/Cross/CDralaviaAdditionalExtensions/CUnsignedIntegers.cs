//=================================================================================================
/// <summary>
/// A field containing multiple booleans, which evaluates to yes/true, if all of the bools are true.
/// </summary>
public struct CBoolAndField
{
    /// <summary>
    /// The size is fixed here. Copies of the struct share one array, so a value set through one
    /// copy is seen by all.
    /// </summary>
    public CBoolAndField(int _NumFields)
    {
        m_Bools = new bool[_NumFields];
    }

    //---------------------------------------------------------------------------------------------
    public bool this[int i]
    {
        get { return m_Bools[i]; }
        set { m_Bools[i] = value; }
    }

    //---------------------------------------------------------------------------------------------
    public static implicit operator bool(CBoolAndField _BoolField)
    {
        // With zero fields this yields true. A default-constructed struct has no array, so
        // converting it throws.
        for (int i = 0; i < _BoolField.m_Bools.Length; i++)
        {
            if (!_BoolField.m_Bools[i])
                return false;
        }

        return true;
    }

    //---------------------------------------------------------------------------------------------
    bool[] m_Bools;
}

/// <summary>
/// A field containing multiple booleans, which evaluates to yes/true, if any of the bools is true.
/// </summary>
public struct CBoolOrField
{
    /// <summary>
    /// The size is fixed here. Copies of the struct share one array, so a value set through one
    /// copy is seen by all.
    /// </summary>
    public CBoolOrField(int _NumFields)
    {
        m_Bools = new bool[_NumFields];
    }

    //---------------------------------------------------------------------------------------------
    public bool this[int i]
    {
        get { return m_Bools[i]; }
        set { m_Bools[i] = value; }
    }

    //---------------------------------------------------------------------------------------------
    public static implicit operator bool(CBoolOrField _BoolField)
    {
        // With zero fields this yields false.
        for (int i = 0; i < _BoolField.m_Bools.Length; i++)
        {
            if (_BoolField.m_Bools[i])
                return true;
        }

        return false;
    }

    //---------------------------------------------------------------------------------------------
    bool[] m_Bools;
}
