using System;

/*==============================================
 * USAGE:
 * 
 * to initialize: 
 *  - CProtectedUInt money = new CProtectedUInt(); or 
 *  - CProtectedUInt money = new CProtectedUInt(valueToSet);
 * to set the value:
 *  - myPUInt.setValue(999);
 * to get the value
 *  - uint myValue = myPUInt.getValue();
 * to reset the value to 0
 *  - myPUInt.resetValue();
 *  
 * to check if the value was tampered, you can use the money.getValue() value
 * 
 * ! does not work with negative values
 * ==============================================*/

public class CProtectedUInt
{
    /// <summary>
    /// Every stored pair is kept as 199 minus its two-digit value, so valid stored entries lie in
    /// 100..199.
    /// </summary>
    private uint m_magicnumber = 199;
    private uint[] m_savedNumbers;
    private uint m_numberCache = 0;

    public CProtectedUInt()
    {
        resetValue();
    }

    public CProtectedUInt(uint value)
        : this()
    {
        setValue(value);
    }

    /// <summary>
    /// Returns the cache; the stored pairs are only read by recalculate and changeValue.
    /// </summary>
    public uint getValue()
    {
        return m_numberCache;
    }

    public void setValue(uint value)
    {
        encryptValue(value);
    }

    public void changeValue(uint value)
    {
        uint _numberCache = decryptValue();
        // Uint arithmetic wraps. With cache 50, stored 50 and value 70, fromNum wraps to
        // 4294967276 and the result wraps back to 70.
        uint fromNum = (m_numberCache - value);
        m_numberCache = _numberCache - fromNum;
        encryptValue(m_numberCache);
    }

    public void resetValue()
    {
        m_numberCache = 0;
        m_savedNumbers = new uint[] { m_magicnumber, m_magicnumber, m_magicnumber, m_magicnumber, m_magicnumber };
    }

    public void recalculate()
    {
        m_numberCache = decryptValue();
    }

    private void encryptValue(uint value)
    {
        m_numberCache = value;
        // Ten digits in five pairs, which covers the uint range. Example: 1234 gives "00 00 00 12
        // 34" and is stored as {199, 199, 199, 187, 165}.
        string[] numbers = value.ToString("00 00 00 00 00").Split(new char[] { ' ' });
        for (int i = 0; i < m_savedNumbers.Length; i++)
        {
            m_savedNumbers[i] = (this.m_magicnumber - uint.Parse(numbers[i]));
        }
    }

    private uint decryptValue()
    {
        string newnumber = "";
        foreach (uint num in m_savedNumbers)
        {
            // Any entry outside 100..199 resets the value to 0 and returns 0.
            if (num < (this.m_magicnumber - 99) || num > this.m_magicnumber)
            {
                resetValue();
                return getValue();
            }
            newnumber += (this.m_magicnumber - num).ToString("00");
        }
        return uint.Parse(newnumber);
    }
}
