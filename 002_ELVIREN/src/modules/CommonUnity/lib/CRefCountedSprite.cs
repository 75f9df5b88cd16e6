/*
 * Pairs a sprite with a reference count that starts at 1 on construction; holders are added with
 * IncRefCount, and DecRefCount tells the caller when the last one has gone.
 */
using UnityEngine;

using System;

[Serializable]
public class CRefCountedSprite
{
    //
    //------------------------------------------------------------
    [SerializeField]
    private int m_RefCount;
    [SerializeField]
    private Sprite m_Sprite;

    //
    //------------------------------------------------------------
    public int RefCount { get { return this.m_RefCount; } }
    public Sprite Sprite { get { return this.m_Sprite; } }

    //
    //------------------------------------------------------------
    public CRefCountedSprite(Sprite _Sprite)
    {
        this.m_RefCount = 1;
        this.m_Sprite = _Sprite;
    }

    //
    //------------------------------------------------------------
    public bool DecRefCount()
    {
        --this.m_RefCount;
        // Reports true once the count reaches zero or below, e.g. 1 to 0 on the first release of a
        // fresh instance; the sprite reference itself is left in place.
        if (this.m_RefCount <= 0)
        {
            return true;
        }
        return false;
    }

    public void IncRefCount()
    {
        this.m_RefCount++;
    }
}
