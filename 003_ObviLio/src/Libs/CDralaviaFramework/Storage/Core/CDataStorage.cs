/*
 * Keeps a fixed number of numbered data entries in a pool of fixed-size blocks, and mirrors them
 * to a stream laid out as a header table followed by block slots. Each id has a header holding
 * size, version, checksum and the index of its first block. Blocks form a singly linked chain
 * through their next-index field. WriteDataBlock and ReadDataBlock copy byte arrays into and out
 * of these chains, taking free blocks on demand, and dirty flags packed into the size fields let
 * Save write only changed headers and blocks at fixed offsets. Load rebuilds headers and chains
 * from a stream, checks the checksum of each chained block and of each header's joined data, and
 * clears entries that fail; one re-entrant mutex guards all shared state.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Threading;

public class CDataStorage
{
    private int m_NumBlocks=0;
    private int m_NumBlockIds=0;
    private int m_BlockDataSize=0;
    private int m_BlockDataSizeRaw=0;
    private bool m_IsLoaded=false;

    /// <summary>
    /// Bytes per stored header: four 32-bit fields, namely size with dirty flag, start block,
    /// version and checksum.
    /// </summary>
    private const int HEADER_SIZE = 16;
    /// <summary>
    /// Bytes before a block's payload in its slot: used size with flags, checksum and next block
    /// index.
    /// </summary>
    private const int BLOCK_HEADER_SIZE = 12;

    /// <summary>
    /// Stream offset of block slot 0; slot n starts at m_BlocksBegin + n * m_BlockDataSizeRaw.
    /// </summary>
    private int m_BlocksBegin = 0;

    /// <summary>
    /// System.Threading.Mutex is owned per thread and re-entrant, so locked methods may call other
    /// locked methods; each WaitOne needs a matching ReleaseMutex on the same thread.
    /// </summary>
    private Mutex m_Mutex=null;

    public CDataStorage()
    {
        m_Mutex = new Mutex();
        // Default layout: 8192-byte slots, 128 blocks and 32 ids.
        Init(8192, 128, 32);
    }

    public CDataStorage(int _NumBlocks, int _NumBlockIds, int _RawBlockSize)
    {
        m_Mutex = new Mutex();
        // The constructor parameters arrive in a different order than Init takes them, so they are
        // reordered here.
        Init(_RawBlockSize,_NumBlocks,_NumBlockIds);
    }

    /// <summary>
    /// Sets the layout sizes and replaces both arrays with fresh empty headers and free blocks,
    /// discarding any loaded content; m_IsLoaded stays false until Load runs.
    /// </summary>
    private void Init(int _RawBlockSize, int _NumBlocks, int _NumBlockIds)
    {
        m_Mutex.WaitOne();
        try
        {
            m_IsLoaded = false;

            m_BlockDataSizeRaw = _RawBlockSize;
            m_NumBlocks = _NumBlocks;
            m_NumBlockIds = _NumBlockIds;

            // Usable payload per block, e.g. 8192 - 12 = 8180 with the default settings.
            m_BlockDataSize = m_BlockDataSizeRaw - BLOCK_HEADER_SIZE;

            // Rounds the header table size up to the next multiple of the raw slot size, which
            // holds only when that size is a power of two. Default: 32 * 16 = 512, and (512 +
            // 8191) & ~8191 = 8192, so blocks start at offset 8192.
            m_BlocksBegin = ((m_NumBlockIds * HEADER_SIZE) + (m_BlockDataSizeRaw - 1)) & (~(m_BlockDataSizeRaw - 1));

            m_Blocks = new CDataBlock[m_NumBlocks];

            m_Headers = new CDataHeader[m_NumBlockIds];
            for (int i = 0; i < m_NumBlockIds; ++i)
            {
                m_Headers[i] = new CDataHeader();
            }
            for (int i = 0; i < m_NumBlocks; ++i)
            {
                m_Blocks[i] = new CDataBlock();
            }

            // With defaults the log shows a capacity of 128 * 8180 = 1047040 bytes and a largest
            // file of 8192 + 128 * 8192 = 1056768 bytes.
            string SettingsText = ("CDataSave Init()\n" + "Settings:\n");
            SettingsText += ("Max:\t\t" + m_NumBlockIds + " BlockIds\n");
            SettingsText += ("Max:\t\t" + m_NumBlocks + " Blocks with " + m_BlockDataSize + "Bytes\n");
            SettingsText += ("Max netto capacity:\t" + (m_NumBlocks * m_BlockDataSize) + "Bytes (" + (m_NumBlocks * m_BlockDataSize) / 1024 + "kByte) \n");
            SettingsText += ("Max savegame size:\t" + (m_BlocksBegin + (m_NumBlocks * m_BlockDataSizeRaw)) + "Bytes (" + (m_BlocksBegin + (m_NumBlocks * m_BlockDataSizeRaw)) / 1024 + "kBytes");
            Log(SettingsText);
        }
        finally
        {
            m_Mutex.ReleaseMutex();
        }
    }

    /// <summary>
    /// OpenOrCreate turns a missing file into an empty one; each header read from it then keeps its
    /// constructor defaults, because every read returns fewer than 16 bytes.
    /// </summary>
    public bool[] Load(string _Filename)
    {
        return this.Load(_Filename, FileMode.OpenOrCreate);
    }

    /// <summary>
    /// Returns the per-id validity array from Load(Stream), or null when opening or loading throws;
    /// either way the stream is closed and the lock released.
    /// </summary>
    public bool[] Load(string _Filename, FileMode _FileMode)
    {
        m_Mutex.WaitOne();
        Stream InStream = null;
        try
        {
            InStream = new FileStream(_Filename, _FileMode, FileAccess.Read);
            if (InStream != null)
            {
                return this.Load(InStream);
            }
        }
        catch (System.Exception ex)
        {
            if (_Filename == null) _Filename = "null";
            CDralaviaDebug.LogError("Error opening file: " + _Filename + ":" + ex.ToString());
        }
        finally
        {
            if (InStream != null)
            {
                InStream.Close();
            }
            m_Mutex.ReleaseMutex();
        }
        return null;
    }

    public void PrintUsageStatistics()
    {
        Log(this.GetUsageStatistics());
    }

    /// <summary>
    /// An id counts as used when it has a start block, and stored bytes sum every header's
    /// DataSize. A block with data counts as full only when it holds exactly m_BlockDataSize bytes.
    /// </summary>
    public string GetUsageStatistics()
    {
        m_Mutex.WaitOne();
        try
        {
            int UsedHeaders = 0;
            int FullBlocks = 0;
            int PartlyUsedBlocks = 0;
            int StoredBytes = 0;
            string Statistics = "CDataStorage Statistics:\n";

            Statistics += ("Headers:\n");
            for (int i = 0; i < m_Headers.Length; ++i)
            {
                if (m_Headers[i].m_StartBlockIdx >= 0)
                {
                    UsedHeaders++;
                }
                StoredBytes += m_Headers[i].DataSize;

                Statistics += ("HeaderId: " + i + " DataSize: " + m_Headers[i].DataSize + " CRC: " + m_Headers[i].m_Crc + " StartBlock: " + m_Headers[i].m_StartBlockIdx + "\n");


            }
            Statistics += ("\nBlocks:\n");
            for (int i = 0; i < m_Blocks.Length; ++i)
            {
                // Blocks holding no data are left out of both the counts and the listing.
                if (m_Blocks[i].UsedSize > 0)
                {
                    if (m_Blocks[i].UsedSize == m_BlockDataSize)
                    {
                        FullBlocks++;
                    }
                    else
                    {
                        PartlyUsedBlocks++;
                    }

                    if (m_Blocks[i].m_NextBlockIdx != -1)
                    {
                        Statistics += ("BlockId: " + i + " DataSize: " + m_Blocks[i].UsedSize + " NextBlock: " + m_Blocks[i].m_NextBlockIdx + "\n");
                    }
                    else
                    {
                        Statistics += ("BlockId: " + i + " DataSize: " + m_Blocks[i].UsedSize + "\n");
                    }
                }
            }
            Statistics += ("\n\nUsedHeaders " + UsedHeaders + " of " + m_Headers.Length + " available ids\n");
            Statistics += ("Used " + (FullBlocks + PartlyUsedBlocks) + " of " + m_NumBlocks + " available blocks (partly: " + PartlyUsedBlocks + " full: " + FullBlocks + ")\n");
            Statistics += ("Stored: " + StoredBytes + "Bytes userdata\n");
            return Statistics;
        }
        finally
        {
            m_Mutex.ReleaseMutex();
        }
    }

    public bool Save(string _Filename)
    {
        return this.Save(_Filename, false, null);
    }

    public bool Save(string _Filename, bool _bForceWriteUnchanged)
    {
        return this.Save(_Filename, _bForceWriteUnchanged, null);
    }

    /// <summary>
    /// OpenOrCreate with ReadWrite keeps the existing file contents instead of truncating them. The
    /// partial write done by Save(Stream) therefore updates only the changed headers and slots in
    /// place and leaves the rest of the file as it was. Returns false when opening or writing
    /// throws.
    /// </summary>
    public bool Save(string _Filename, bool _bForceWriteUnchanged, IList<int> _BlocksToSave)
    {
        m_Mutex.WaitOne();
        Stream OutStream=null;

        try
        {
            OutStream = new FileStream(_Filename, FileMode.OpenOrCreate, FileAccess.ReadWrite);
            if (OutStream != null)
            {
                return this.Save(OutStream, _bForceWriteUnchanged, _BlocksToSave);
            }
            return false;
        }
        catch (System.Exception ex)
        {

            CDralaviaDebug.LogError("Error saving file: " + _Filename + ":" + ex.ToString());
        }
        finally
        {
            if (OutStream != null)
            {
                OutStream.Close();
            }
            m_Mutex.ReleaseMutex();
        }
        return false;
    }

    /// <summary>
    /// Replaces every header with one read from the stream start, then follows each header's chain,
    /// reading only the blocks it reaches. An id is valid only when all of these hold: its chain
    /// indices are in range without repeats, each block fits and matches its checksum, its size
    /// fits total capacity, and the joined data matches the header checksum. A failing id and the
    /// blocks visited for it are cleared. Blocks no chain reaches keep their in-memory state.
    /// </summary>
    public bool[] Load(Stream _stream)
    {
        m_Mutex.WaitOne();
        try
        {
            // Headers lie back to back from offset 0, so reading them in order needs no seeking.
            _stream.Position = 0;
            for (int i = 0; i < m_Headers.Length; ++i)
            {
                m_Headers[i] = (CDataHeader.FromStream(_stream));
            }

            bool[] ValidHeaders = new bool[m_Headers.Length];
            List<int> ChainBlocks = new List<int>(64);
            for (int i = 0; i < m_Headers.Length; ++i)
            {
                ChainBlocks.Clear();
                bool IsValid = true;
                bool IsChainValid = true;
                int IdxBlock = m_Headers[i].m_StartBlockIdx;
                while (IdxBlock >= 0)
                {
                    // An index already seen in this chain means a cycle; stopping here keeps the
                    // walk finite.
                    if (IdxBlock >= m_NumBlocks || ChainBlocks.Contains(IdxBlock))
                    {
                        CDralaviaDebug.LogError("Header: " + i + " invalid block index in chain: " + IdxBlock);
                        IsChainValid = false;
                        break;
                    }
                    // For example, with defaults block 3 sits at 8192 + 3 * 8192 = 32768.
                    _stream.Position = m_BlocksBegin + ((long)IdxBlock * m_BlockDataSizeRaw);
                    m_Blocks[IdxBlock] = CDataBlock.FromStream(_stream, m_BlockDataSize);
                    ChainBlocks.Add(IdxBlock);
                    // FromStream returns oversized blocks as they are, so the size is checked here
                    // before the checksum.
                    bool IsDataValid = (m_Blocks[IdxBlock].UsedSize <= m_BlockDataSize) && this.CheckBlockCrc(m_Blocks[IdxBlock]);
                    if (!IsDataValid)
                    {
                        CDralaviaDebug.LogError("Header: " + i + " datablock corrupt: " + IdxBlock);
                    }
                    IsValid &= IsDataValid;
                    // Any negative next index ends the chain.
                    IdxBlock = m_Blocks[IdxBlock].m_NextBlockIdx;
                }
                // Only the range is checked here; the exact size is confirmed by the header
                // checksum over the joined data.
                if (IsChainValid && (m_Headers[i].DataSize < 0 || m_Headers[i].DataSize > (long)m_NumBlocks * m_BlockDataSize))
                {
                    CDralaviaDebug.LogError("Header: " + i + " invalid data size: " + m_Headers[i].DataSize);
                    IsChainValid = false;
                }
                // The header checksum reads the data back through the blocks just loaded, so it
                // must run after the chain walk.
                bool IsHeaderValid = IsChainValid && this.CheckBlockCrc(m_Headers[i]);
                if (!IsHeaderValid)
                {
                    CDralaviaDebug.LogError("Header: " + i + " data corrupt: ");
                }
                IsValid &= IsHeaderValid;
                if (!IsValid)
                {
                    LogError("SavegameBlock '" + i + "' is corrupt, replacing with empty block");
                    // Clear leaves the header dirty with no chain, so a later Save writes the
                    // emptied header.
                    m_Headers[i].Clear();
                    for (int j = 0; j < ChainBlocks.Count; ++j)
                    {
                        m_Blocks[ChainBlocks[j]].Clear();
                    }
                }
                ValidHeaders[i] = (IsValid);
                // GetEmptyBlockIdx asserts this flag, so Load must run before any write allocates
                // blocks.
                m_IsLoaded = true;
            }
            // DoSanityChecks reports its findings through the error log.
            DoSanityChecks();
            return ValidHeaders;
        }
        finally
        {
            m_Mutex.ReleaseMutex();
        }
    }

    /// <summary>
    /// Recomputes the checksum over the first UsedSize payload bytes and compares it with the
    /// stored value. A mismatch or a null block is logged and gives false.
    /// </summary>
    private bool CheckBlockCrc(CDataBlock _Block)
    {
        if (_Block != null)
        {
            int Crc = (int)CChecksumCalculator.Instance.ComputeChecksum(_Block.m_Data, _Block.UsedSize);
            if (_Block.m_Crc == Crc)
            {
                return true;
            }
            CDralaviaDebug.LogError("Checksum mismatch. Datelen: " + _Block.UsedSize + " Old: " + _Block.m_Crc + " <=> " + Crc);
        }
        else
        {
            CDralaviaDebug.LogError("Block == null");
        }
        return false;
    }

    /// <summary>
    /// Joins the header's whole chain into a fresh array through ReadDataBlock and checksums that
    /// array. An id without a start block is compared against the checksum computed for null.
    /// </summary>
    private bool CheckBlockCrc(CDataHeader _Header)
    {
        if (_Header != null)
        {
            byte[] Data = null;
            if (_Header.m_StartBlockIdx >= 0)
            {
                // Version -1 turns off the version filter.
                Data = this.ReadDataBlock(_Header, null, -1);
            }
            int Crc = (int)CChecksumCalculator.Instance.ComputeChecksum(Data);
            if (_Header.m_Crc == Crc)
            {
                return true;
            }
            CDralaviaDebug.LogError("Header Checksum mismatch. Datalen:" 
                + _Header.DataSize 
                + " Start: " + _Header.m_StartBlockIdx 
                + " Old: " + _Header.m_Crc + " <=> " + Crc);
        }
        else
        {
            CDralaviaDebug.LogError("Header == null");
        }
        return false;
    }






    /// <summary>
    /// Writes in two passes. The first writes each selected id's header when it is dirty or writing
    /// is forced; the second walks the chains of only those headers and writes their dirty or
    /// forced blocks. WriteDataBlock marks a header dirty whenever a block it touches changes.
    /// Dirty flags are cleared before writing, so the stored flag bits read back as clean. Returns
    /// true if anything was written.
    /// </summary>
    public bool Save(Stream _Stream, bool _bForceWriteUnchanged, IList<int> _BlocksToSave)
    {
        m_Mutex.WaitOne();
        try
        {
            bool IsChanged = false;
            string SaveLog = string.Empty;
            SaveLog += "Headers: ";

            bool[] SaveHeadersIdx = new bool[m_Headers.Length];

            _Stream.Position = 0;

            for (int i = 0; i < m_Headers.Length; ++i)
            {
                // A null list selects every id; otherwise only ids in the list are considered.
                if (_BlocksToSave != null)
                {
                    if (!_BlocksToSave.Contains(i))
                    {
                        continue;
                    }
                }
                SaveHeadersIdx[i] = (m_Headers[i].IsDirty | _bForceWriteUnchanged);
                if (SaveHeadersIdx[i])
                {
                    // Header i sits at i * 16, e.g. id 5 starts at byte 80.
                    _Stream.Position = (long)(i * HEADER_SIZE);
                    m_Headers[i].IsDirty = (false);
                    m_Headers[i].ToStream(_Stream);
                    IsChanged = true;


                    SaveLog += i + "(Size:" + m_Headers[i].DataSize + "Crc:" + m_Headers[i].m_Crc + ")   ";
                }
            }

            for (int i = 0; i < m_Headers.Length; ++i)
            {
                if (!SaveHeadersIdx[i])
                {
                    continue;
                }
                if (_BlocksToSave != null)
                {
                    if (!_BlocksToSave.Contains(i))
                    {
                        continue;
                    }
                }

                int IdxBlock = m_Headers[i].m_StartBlockIdx;
                SaveLog += ("\nBlocks: ");
                // Every block in the chain is visited, but only changed or forced ones are
                // written, each at its own slot offset.
                while (IdxBlock >= 0)
                {
                    CDataBlock BlockCur = m_Blocks[IdxBlock];
                    if (BlockCur.IsDirty | _bForceWriteUnchanged)
                    {
                        BlockCur.IsDirty = (false);
                        long Position = (long)(m_BlocksBegin + (IdxBlock * m_BlockDataSizeRaw));
                        _Stream.Position = Position;
                        BlockCur.ToStream(_Stream);
                        IsChanged = true;

                        SaveLog += IdxBlock + "(Pos: " + Position + "Size:" + BlockCur.UsedSize + " Crc:" + BlockCur.m_Crc + ")   ";
                    }
                    IdxBlock = BlockCur.m_NextBlockIdx;
                }
            }
            return IsChanged;
        }
        finally
        {
            m_Mutex.ReleaseMutex();
        }
    }

    /// <summary>
    /// ClearBlock takes the mutex again inside this loop, which the re-entrant lock allows.
    /// </summary>
    public void ClearAll()
    {
        m_Mutex.WaitOne();
        try
        {
            for (int i = 0; i < m_Headers.Length; ++i)
            {
                this.ClearBlock(i);
            }
        }
        finally
        {
            m_Mutex.ReleaseMutex();
        }
    }

    /// <summary>
    /// Frees the id's chain and resets its header, marking both dirty. After this the header has no
    /// chain, so Save rewrites only the header and the old block bytes stay in the file
    /// unreferenced.
    /// </summary>
    public void ClearBlock(int _BlockId)
    {
        m_Mutex.WaitOne();
        try
        {
            if (m_Headers[_BlockId].m_StartBlockIdx >= 0)
            {
                CDataBlock next;
                for (CDataBlock BlockCur = m_Blocks[m_Headers[_BlockId].m_StartBlockIdx]; BlockCur != null; BlockCur = next)
                {
                    // The next block is fetched before Clear because Clear resets m_NextBlockIdx
                    // to -1, which would end the walk after one block.
                    next = this.GetNextBlockForBlock(BlockCur);
                    BlockCur.Clear();
                }
            }
            m_Headers[_BlockId].Clear();
        }
        finally
        {
            m_Mutex.ReleaseMutex();
        }
    }

    public void WriteDataBlock(int _BlockId, byte[] _Data)
    {
        this.WriteDataBlock(_BlockId, _Data, -1);
    }

    /// <summary>
    /// Copies _Data into the id's chain, following existing links and taking free blocks once the
    /// chain runs out. The header becomes dirty when its size, its version, a touched block's
    /// checksum or the whole-data checksum changes; a version below 0 leaves the stored version
    /// alone. Example with 8180-byte payloads: 20000 bytes fill three blocks with 8180, 8180 and
    /// 3640 bytes.
    /// </summary>
    public void WriteDataBlock(int _BlockId, byte[] _Data, int _Version)
    {
        m_Mutex.WaitOne();
        try
        {
            CDataHeader HeaderCur = this.GetDataHeaderForId(_BlockId);
            CDataBlock CurrentBlock = this.GetStartBlockForHeader(HeaderCur);
            if (CurrentBlock == null)
            {
                // No block could be obtained for an id without a chain, so nothing is stored.
                return;
            }
            if (HeaderCur.DataSize != _Data.Length)
            {
                HeaderCur.IsDirty = (true);
            }
            HeaderCur.DataSize = (_Data.Length);


            if (_Version >= 0)
            {
                if (HeaderCur.m_Version != _Version)
                {
                    HeaderCur.IsDirty = (true);
                }
                HeaderCur.m_Version = _Version;
            }
            // CopyFromArray returns the next unread offset, which drives the loop below.
            int IdxData = CurrentBlock.CopyFromArray(_Data, 0, m_BlockDataSize);
            if (CurrentBlock.IsDirty)
            {
                HeaderCur.IsDirty = (true);
            }
            while (IdxData < HeaderCur.DataSize)
            {
                // An existing link is reused first; a new block is taken only past the current end
                // of the chain.
                int IdxNextBlock = ((CurrentBlock.m_NextBlockIdx < 0) ? this.GetEmptyBlockIdx() : CurrentBlock.m_NextBlockIdx);
                if (IdxNextBlock < 0)
                {
                    // With no free block left the loop stops, and the remaining bytes are not
                    // stored.
                    break;
                }

                CurrentBlock.m_NextBlockIdx = (IdxNextBlock);
                CurrentBlock = this.m_Blocks[IdxNextBlock];
                IdxData = CurrentBlock.CopyFromArray(_Data, IdxData, m_BlockDataSize);
                if (CurrentBlock.IsDirty)
                {
                    HeaderCur.IsDirty = (true);
                }
            }
            // The header checksum covers the whole input array, which Load later recomputes from
            // the joined chain.
            int Crc = (int)CChecksumCalculator.Instance.ComputeChecksum(_Data);
            if (Crc != HeaderCur.m_Crc)
            {
                HeaderCur.IsDirty = (true);
            }
            if (HeaderCur.IsDirty)
            {
                HeaderCur.m_Crc = Crc;
            }
        }
        finally
        {
            m_Mutex.ReleaseMutex();
        }
    }

    public byte[] ReadDataBlock(int _BlockId, byte[] _Data)
    {
        return this.ReadDataBlock(_BlockId, _Data, -1);
    } 

    /// <summary>
    /// Returns -1 when no header exists for the id.
    /// </summary>
    public int GetDataBlockVersion(int _BlockId)
    {
        m_Mutex.WaitOne();
        try
        {
            CDataHeader Header = this.GetDataHeaderForId(_BlockId);
            if (Header != null)
            {
                return Header.m_Version;
            }

            return -1;
        }
        catch(System.Exception)
        {

        }
        finally
        {
            m_Mutex.ReleaseMutex();
        }
        return -1;

    }
    /// <summary>
    /// Marks the header dirty only when the version actually changes; returns false for an unknown
    /// id.
    /// </summary>
    public bool SetDataBlockVersion(int _BlockId, int _Version)
    {
        m_Mutex.WaitOne();
        try
        {
            CDataHeader Header = this.GetDataHeaderForId(_BlockId);
            if (Header != null)
            {
                if (Header.m_Version != _Version)
                {
                    Header.IsDirty = (true);
                }
                Header.m_Version = _Version;
                return true;
            }
        }
        catch(System.Exception)
        {

        }
        finally
        {
            m_Mutex.ReleaseMutex();
        }
        return false;

    }


    /// <summary>
    /// Returns null when the header is missing, or when a version filter of 0 or more does not
    /// match. Otherwise copies block payloads into _Data in chain order until DataSize bytes are
    /// reached, replacing _Data with a new DataSize-length array when it is null or too short. A
    /// header without a start block is given a newly allocated empty block through
    /// GetStartBlockForHeader.
    /// </summary>
    private byte[] ReadDataBlock(CDataHeader _Header, byte[] _Data, int _Version)
    {
        m_Mutex.WaitOne();
        try
        {
            if (_Header == null || ((_Version >= 0) && (_Header.m_Version != _Version)))
            {
                _Data = null;
                return _Data;
            }
            CDataBlock CurrentBlock = this.GetStartBlockForHeader(_Header);
            // A caller buffer longer than DataSize is reused as is.
            if (_Data == null || _Data.Length < _Header.DataSize)
            {
                _Data = new byte[_Header.DataSize];
            }
            if (CurrentBlock == null)
            {
                return _Data;
            }
            int IdxData = CurrentBlock.CopyToArray(_Data, 0, m_BlockDataSize);
            while (IdxData < _Header.DataSize)
            {
                int CurrentIdxBlock = CurrentBlock.m_NextBlockIdx;
                if (CurrentIdxBlock >= 0)
                {
                    CurrentBlock = this.m_Blocks[CurrentIdxBlock];
                    IdxData = CurrentBlock.CopyToArray(_Data, IdxData, m_BlockDataSize);
                }
                else
                {
                    CDralaviaDebug.LogError("Not enough data in DataBlock! Or missing >>>next<<< block!");
                    // A chain that ends early leaves the rest of the array unchanged.
                    break;
                }
            }
            return _Data;

        }
        finally
        {
            m_Mutex.ReleaseMutex();
        }
    }

    /// <summary>
    /// Version -1 accepts any stored version.
    /// </summary>
    public byte[] ReadDataBlock(int _BlockId, byte[] _Data, int _Version)
    {
        m_Mutex.WaitOne();
        try
        {
            CDataHeader Header = this.GetDataHeaderForId(_BlockId);
            return ReadDataBlock(Header, _Data, _Version);
        }
        finally
        {
            m_Mutex.ReleaseMutex();
        }
    }

    /// <summary>
    /// Ids at or past the header count give 0.
    /// </summary>
    public int GetDataBlockChecksum(int _BlockId)
    {
        m_Mutex.WaitOne();
        try
        {
            if (_BlockId < m_Headers.Length)
                return m_Headers[_BlockId].m_Crc;
            else
                return 0;
        }
        finally
        {
            m_Mutex.ReleaseMutex();
        }
    }

    /// <summary>
    /// Scans from index 0 and claims the first free block by clearing its free flag, so the lowest
    /// free index is taken. Returns -1 when the pool is full.
    /// </summary>
    private int GetEmptyBlockIdx()
    {
        CDralaviaDebug.Assert(m_IsLoaded);
        for (int i = 0; i < m_NumBlocks; ++i)
        {
            if (m_Blocks[i].IsFree)
            {
                m_Blocks[i].IsFree=(false);
                return i;
            }
        }
        LogError("No more free blocks available");
        return -1;
    }

    /// <summary>
    /// An out-of-range id throws inside the indexer; the exception is logged and becomes null.
    /// </summary>
    private CDataHeader GetDataHeaderForId(int _Id)
    {
        try
        {
            return m_Headers[_Id];
        }
        catch (System.Exception)
        {
            LogError("Savegame header for id: " + _Id + " not found!");
        }
        return null;
    }

    /// <summary>
    /// An id with no chain gets a free block as its start right away, so reads allocate too.
    /// Returns null when the pool is full.
    /// </summary>
    private CDataBlock GetStartBlockForHeader(CDataHeader _DataHeader)
    {
        CDataBlock CurrentBlock = null;
        if (_DataHeader.m_StartBlockIdx < 0)
        {
            int CurrentIdxBlock = this.GetEmptyBlockIdx();
            if (CurrentIdxBlock < 0)
            {
                LogError("No more free blocks available");
                return null;
            }
            CurrentBlock = (m_Blocks[CurrentIdxBlock]);
            _DataHeader.m_StartBlockIdx = (CurrentIdxBlock);
        }
        else
        {
            CurrentBlock = (m_Blocks[_DataHeader.m_StartBlockIdx]);
        }
        return CurrentBlock;
    }

    /// <summary>
    /// Returns null at the end of a chain, or when the stored index is past the pool, which is also
    /// logged.
    /// </summary>
    private CDataBlock GetNextBlockForBlock(CDataBlock _DataBlock)
    {
        if (_DataBlock != null)
        {
            if (_DataBlock.m_NextBlockIdx >= 0)
            {
                if (_DataBlock.m_NextBlockIdx < m_Blocks.Length)
                {
                    return m_Blocks[_DataBlock.m_NextBlockIdx];
                }
                LogError("Error no such block idx!: " + _DataBlock.m_NextBlockIdx);
            }
        }
        return null;
    }

    /// <summary>
    /// Runs three structural checks over the loaded state: no two headers share a start block, no
    /// block is the next of two blocks, and every non-free block lies on some header's chain. Only
    /// the first two affect the return value; the third only logs each orphan.
    /// </summary>
    private bool DoSanityChecks()
    {
        bool IsSane = true;

        Dictionary<int, int> HeaderIdxMap = new Dictionary<int, int>(m_Headers.Length);
        for (int i = 0; i < m_Headers.Length; ++i)
        {
            if (m_Headers[i].m_StartBlockIdx != -1)
            {
                if (HeaderIdxMap.ContainsKey(m_Headers[i].m_StartBlockIdx))
                {
                    LogError("Header(" + i + ") First Block index double entry: Index: " + m_Headers[i].m_StartBlockIdx + " already in headeridx: " + HeaderIdxMap[m_Headers[i].m_StartBlockIdx]);
                    IsSane = false;
                }
                else
                {
                    HeaderIdxMap[m_Headers[i].m_StartBlockIdx] = i;
                }
            }
        }


        Dictionary<int, int> BlockIdxMap = new Dictionary<int, int>(m_Blocks.Length);
        for (int i = 0; i < m_Blocks.Length; ++i)
        {
            if (m_Blocks[i].m_NextBlockIdx != -1)
            {
                if (BlockIdxMap.ContainsKey(m_Blocks[i].m_NextBlockIdx))
                {
                    LogError("Block(" + i + ") Next Block index double entry: Index: " + m_Blocks[i].m_NextBlockIdx + " already in blockidx: " + BlockIdxMap[m_Blocks[i].m_NextBlockIdx]);
                    IsSane = false;
                }
                else
                {
                    BlockIdxMap[m_Blocks[i].m_NextBlockIdx] = i;
                }
            }
        }

        Dictionary<int, object> BlocksInUse = new Dictionary<int, object>(m_Blocks.Length);
        for (int i = 0; i < m_Blocks.Length; ++i)
        {
            if (m_Blocks[i].IsFree == false)
            {
                BlocksInUse.Add(i, null);
            }
        }
        for (int i = 0; i < m_Headers.Length; ++i)
        {
            int IdxCurrentBlock = m_Headers[i].m_StartBlockIdx;
            int IdxPrevBlock = -1;
            // The previous-index test stops only a block that links to itself; Load has already
            // cleared chains that contain longer cycles.
            while (IdxCurrentBlock >= 0 && IdxCurrentBlock != IdxPrevBlock)
            {
                BlocksInUse.Remove(IdxCurrentBlock);
                IdxPrevBlock = IdxCurrentBlock;
                IdxCurrentBlock = m_Blocks[IdxCurrentBlock].m_NextBlockIdx;
            }
        }
        foreach (int IdxBlockNoMap in BlocksInUse.Keys)
        {
            LogError("BlockIdx : " + IdxBlockNoMap + " seems not to be references by any header or other block");
        }

        return IsSane;
    }

    #region Debug
    private static void Log(string _Message)
    {
        CDralaviaDebug.Log(_Message);
    }

    /// <summary>
    /// Every error also writes the full usage report, which takes the mutex again on the same
    /// thread.
    /// </summary>
    private void LogError(string _Message)
    {
        sLogError(_Message);
        PrintUsageStatistics();
    }

    private static void sLogError(string _Message)
    {
        CDralaviaDebug.LogError(_Message);
    }
    #endregion

    #region Mutex delegation
    /// <summary>
    /// Lock and UnLock let a caller hold the mutex across several calls; each Lock must be matched
    /// by an UnLock on the same thread.
    /// </summary>
    public void Lock()
    {
        m_Mutex.WaitOne();
    }

    public void UnLock()
    {
        m_Mutex.ReleaseMutex();
    }
    #endregion

    #region InnerClasses
    /// <summary>
    /// One pool slot: a payload buffer plus a 12-byte stored header. The size field also carries
    /// the free flag 0x20000000 and the dirty flag 0x40000000, so both flags are saved and loaded
    /// with it.
    /// </summary>
    private class CDataBlock
    {
        private int m_UsedSize;
        internal int UsedSize
        {
            get
            {
                // Keeps the low 28 bits, e.g. a raw 0x40000064 (dirty, 100 bytes) gives 100.
                return (m_UsedSize & 0xFFFFFFF);
            }
            set
            {
                // Keeps both flag bits and replaces the size bits with value.
                m_UsedSize = value | (m_UsedSize & 0x20000000) | (m_UsedSize & 0x40000000);
            }
        }
        internal int m_Crc;
        internal int m_NextBlockIdx;
        internal byte[] m_Data;

        internal bool IsDirty
        {
            get
            {
                return ((m_UsedSize & 0x40000000) != 0);
            }
            set
            {
                if (value)
                {
                    m_UsedSize |= 0x40000000;
                }
                else
                {
                    m_UsedSize &= ~(0x40000000);
                }
            }
        }

        internal bool IsFree
        {
            get
            {
                return ((m_UsedSize & 0x20000000) != 0);
            }
            set
            {
                if (value)
                {
                    m_UsedSize |= 0x20000000;
                }
                else
                {
                    m_UsedSize &= ~(0x20000000);
                }
            }
        }

        /// <summary>
        /// A new block starts free, dirty and unlinked, with no payload array until CopyFromArray
        /// or FromStream creates one.
        /// </summary>
        internal CDataBlock()
        {
            m_NextBlockIdx = -1;
            this.IsFree = (true);
            this.IsDirty = (true);
        }

        /// <summary>
        /// Writes the raw size field, flags included, in the machine's byte order, then only
        /// UsedSize payload bytes; the rest of the slot in the stream keeps its old bytes.
        /// </summary>
        internal void ToStream(Stream _Stream)
        {
            _Stream.Write(BitConverter.GetBytes(m_UsedSize), 0, 4);
            _Stream.Write(BitConverter.GetBytes(m_Crc), 0, 4);
            _Stream.Write(BitConverter.GetBytes(m_NextBlockIdx), 0, 4);
            if (this.UsedSize > 0)
            {
                _Stream.Write(m_Data, 0, this.UsedSize);
            }
        }

        /// <summary>
        /// Reads one slot at the current stream position; after a short header read it returns a
        /// free, dirty, unlinked block.
        /// </summary>
        internal static CDataBlock FromStream(Stream _Stream, int _BlockDataSize)
        {
            CDataBlock block = new CDataBlock();
            byte[] HeaderBytes = new byte[BLOCK_HEADER_SIZE];
            if (_Stream.Read(HeaderBytes, 0, BLOCK_HEADER_SIZE) == BLOCK_HEADER_SIZE)
            {
                block.m_UsedSize = (BitConverter.ToInt32(HeaderBytes, 0));
                block.m_Crc = (BitConverter.ToInt32(HeaderBytes, 4));
                block.m_NextBlockIdx = (BitConverter.ToInt32(HeaderBytes, 8));
                // A block that is only partly filled is treated as the end of its chain.
                if ((block.m_UsedSize < _BlockDataSize) && (block.m_NextBlockIdx != -1))
                {
                    sLogError("Block Used Size smaller than block capacity, but there is still a next block marked! "
                        + "m_UsedSize: " + block.m_UsedSize
                        + " m_NextBlockIdx: " + block.m_NextBlockIdx
                        + " m_Crc: " + block.m_Crc
                        + " Correcting next block to -1");
                    block.m_NextBlockIdx = -1;
                }

                block.m_Data = (new byte[_BlockDataSize]);
                // No payload is read for an oversized block; Load then rejects it with its own
                // size check.
                if (block.UsedSize > _BlockDataSize)
                {
                    sLogError("Block Used Size larger than block capacity: " + block.UsedSize);
                }
                else if (block.UsedSize > 0)
                {
                    if (_Stream.Read(block.m_Data, 0, block.UsedSize) != block.UsedSize)
                    {
                        sLogError("Error creating CDataBlock");
                    }
                }
            }
            return block;
        }

        /// <summary>
        /// Copies up to one payload's worth of _Data from _Offset, sets UsedSize and the checksum,
        /// and returns the offset after the copied bytes. The dirty flag is set only when the
        /// checksum changes and is never cleared here.
        /// </summary>
        internal int CopyFromArray(byte[] _Data, int _Offset, int _BlockDataSize)
        {
            if (m_Data == null)
            {
                m_Data = (new byte[_BlockDataSize]);
            }
        
            // Example: 20000 bytes at offset 16360 with 8180-byte payloads copies min(3640, 8180)
            // = 3640 bytes.
            int CopyLenForValues = System.Math.Min(_Data.Length - _Offset, _BlockDataSize);
            UsedSize = (CopyLenForValues);
            System.Buffer.BlockCopy(_Data, _Offset, m_Data, 0, CopyLenForValues);

            int CurrentCRC = m_Crc;
            m_Crc = ((int)CChecksumCalculator.Instance.ComputeChecksum(m_Data, UsedSize));
            if (CurrentCRC != m_Crc)
            {
                IsDirty = (true);
            }

            _Offset += CopyLenForValues;
            return _Offset;
        }

        internal int CopyToArray(byte[] _Data, int _Offset, int _BlockDataSize)
        {
            // The copy is limited by the space left in _Data, the block's UsedSize and the payload
            // size; when nothing fits, the offset comes back unchanged.
            int toCopy = System.Math.Min(_Data.Length - _Offset, System.Math.Min(UsedSize, _BlockDataSize));
            if (toCopy <= 0)
            {
                return _Offset;
            }

            System.Buffer.BlockCopy(m_Data, 0, _Data, _Offset, toCopy);
            _Offset += toCopy;
            return _Offset;
        }

        /// <summary>
        /// Returns the block to the pool: unlinked, empty, free and dirty, with its checksum and
        /// payload zeroed.
        /// </summary>
        internal void Clear()
        {
            m_NextBlockIdx = -1;
            this.UsedSize = 0;
            this.IsFree = (true);
            this.IsDirty = (true);
            m_Crc = 0;
            if (m_Data != null)
            {
                for (int i = 0; i < m_Data.Length; ++i)
                {
                    m_Data[i] = (0);
                }
            }
        }
    }

    /// <summary>
    /// Per-id record stored as 16 bytes; the dirty flag is bit 0x40000000 of the size field.
    /// </summary>
    private class CDataHeader
    {
        private int m_DataSize;
        internal int DataSize
        {
            get
            {
                // Only the dirty bit is masked off, so a negative stored size stays negative for
                // the range check in Load.
                return m_DataSize & (~0x40000000);
            }
            set
            {
                m_DataSize = (value | (m_DataSize & 0x40000000));
            }
        }
        public int m_StartBlockIdx;
        public int m_Version;
        public int m_Crc;

        internal bool IsDirty
        {
            get
            {
                return (m_DataSize & 0x40000000) != 0;
            }
            set
            {
                if (value)
                {
                    m_DataSize |= 0x40000000;
                }
                else
                {
                    m_DataSize &= ~0x40000000;
                }
            }
        }

        internal CDataHeader()
        {
            m_StartBlockIdx = -1;
            m_DataSize = 0;
            this.IsDirty = (true);
        }
        internal void ToStream(Stream _Stream)
        {
            _Stream.Write(BitConverter.GetBytes(m_DataSize), 0, 4);
            _Stream.Write(BitConverter.GetBytes(m_StartBlockIdx), 0, 4);
            _Stream.Write(BitConverter.GetBytes(m_Version), 0, 4);
            _Stream.Write(BitConverter.GetBytes(m_Crc), 0, 4);
        }
        /// <summary>
        /// Reads the four fields in the order ToStream writes them; after a short read the header
        /// keeps its constructor defaults, including the dirty flag.
        /// </summary>
        internal static CDataHeader FromStream(Stream _Stream)
        {
            CDataHeader Header = new CDataHeader();
            byte[] HeaderBytes = new byte[HEADER_SIZE];
            if (_Stream.Read(HeaderBytes, 0, HEADER_SIZE) == HEADER_SIZE)
            {
                Header.m_DataSize = (BitConverter.ToInt32(HeaderBytes, 0));
                Header.m_StartBlockIdx = (BitConverter.ToInt32(HeaderBytes, 4));
                Header.m_Version = (BitConverter.ToInt32(HeaderBytes, 8));
                Header.m_Crc = (BitConverter.ToInt32(HeaderBytes, 12));
            }
            return Header;
        }

        /// <summary>
        /// The version is kept.
        /// </summary>
        internal void Clear()
        {
            m_StartBlockIdx = -1;
            m_DataSize = 0;
            this.IsDirty = (true);
            m_Crc = 0;
        }
    }
    #endregion

    /// <summary>
    /// Indexed by block number; a block's slot in the stream follows from its index.
    /// </summary>
    private CDataBlock[] m_Blocks;
    /// <summary>
    /// Indexed by id; a header sits in the stream at id * 16.
    /// </summary>
    private CDataHeader[] m_Headers;
}
