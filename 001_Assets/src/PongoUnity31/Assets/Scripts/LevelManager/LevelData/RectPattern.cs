/*
 * Describes a 3x3 boolean mask as three rows of three flags, and tests whether every cell set in
 * one mask is also set in another.
 */
using System;

namespace Assets.LevelManager
{

    [Serializable]
    public class RectPattern
    {
        public bool[] m_lineTop = new bool[3];
        public bool[] m_lineCenter = new bool[3];
        public bool[] m_lineBottom = new bool[3];

        /// <summary>
        /// Returns true if all the Column-Row Pairings this RectPattern defines are also defined in _pattern
        /// </summary>
        public bool DoesInheritPattern(RectPattern _pattern)
        {
            for (int i = 0; i < m_lineTop.Length; ++i)
            {
                // Fails on the first cell that is set here but clear in _pattern. A top row of
                // [T,F,F] inherits from [T,T,F], but [T,T,F] does not inherit from [T,F,F]. A mask
                // with no cells set inherits from any pattern.
                if (_pattern.m_lineTop[i] == false && m_lineTop[i])
                {
                    return false;
                }
            }

            for (int i = 0; i < m_lineCenter.Length; ++i)
            {
                if (_pattern.m_lineCenter[i] == false && m_lineCenter[i])
                {
                    return false;
                }
            }

            for (int i = 0; i < m_lineBottom.Length; ++i)
            {
                if (_pattern.m_lineBottom[i] == false && m_lineBottom[i])
                {
                    return false;
                }
            }

            return true;
        }
    }
}
