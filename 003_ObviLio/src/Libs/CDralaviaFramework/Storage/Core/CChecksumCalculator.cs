/// <summary>
/// CRC-32 (IEEE 802.3, as zip and png use it) of the data blocks; no data (null) gives 0, as an empty block does.
/// Thread safe: CDralaviaAsyncCrc calls it from the thread pool.
/// </summary>
public class CChecksumCalculator
{
    static readonly CChecksumCalculator s_Instance = new CChecksumCalculator();
    public static CChecksumCalculator Instance { get { return s_Instance; } }

    readonly uint[] m_Table = new uint[256];

    CChecksumCalculator()
    {
        for (uint i = 0; i < 256; i++)
        {
            uint c = i;
            for (int k = 0; k < 8; k++)
                c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
            m_Table[i] = c;
        }
    }

    public uint ComputeChecksum(byte[] _Data)
    {
        return ComputeChecksum(_Data, _Data == null ? 0 : _Data.Length);
    }

    /// <summary>
    /// checksum of the first _Length bytes
    /// </summary>
    public uint ComputeChecksum(byte[] _Data, int _Length)
    {
        uint crc = 0xFFFFFFFFu;
        for (int i = 0; i < _Length; i++)
            crc = m_Table[(crc ^ _Data[i]) & 0xFF] ^ (crc >> 8);
        return ~crc;
    }
}
