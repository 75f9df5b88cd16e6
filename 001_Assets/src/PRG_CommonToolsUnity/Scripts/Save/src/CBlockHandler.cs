/*
 * Saves and loads a set of named CBlock objects as one file. CSaveHelper gives UTF-8 conversion
 * and a string hash. CBlockHandlerCore registers blocks and, on Store, appends each block's stream
 * into one CMemoryStreamHelper. On Restore it splits the read bytes into per-block ranges and lets
 * each registered block read its own range. The abstract StoreStreamToDisk and RestoreToStream
 * move the bytes to and from storage, and CBlockHandler implements both with FileStream under a
 * mutex shared by all instances.
 */
using UnityEngine;
using System.IO;
using System;
using System.Collections.Generic;

namespace Game.Save {

public static class CSaveHelper
{
    public static byte[] StringToUTF8Bytes(ref string _string) {
        // Null and empty both give an empty array, never null.
        if (string.IsNullOrEmpty(_string)) return new byte[0];
        return System.Text.Encoding.UTF8.GetBytes(_string);
    }

    public static string UTF8BytesToString(ref byte[] _bytes) {
        if (_bytes == null) return "";
        if (_bytes.Length == 0) return "";
        return System.Text.Encoding.UTF8.GetString(_bytes);
    }

    public static string CalcHash(ref string _string) {
        // Null and empty input both hash the fixed text, so they give the same non-empty hash as
        // that literal would.
        if (string.IsNullOrEmpty(_string))
            return CUtils.MD5Sum("defaultHash");
        return CUtils.MD5Sum(_string);
    }
}

/* [MagicHead][Length][BlockName][hash of json][json string]
 * */
public abstract class CBlockHandlerCore : CBlockName
{
    /// <summary>
    /// Registered blocks, each with a unique name and with a name and version that are not the
    /// defaults.
    /// </summary>
    private List<CBlock> m_Blocks = new List<CBlock>();
    private bool m_bValid = true;
    public bool IsValid {
        get { return m_bValid; }
    }


    private CBlockHandlerCore() : base(null) { }
    public CBlockHandlerCore(string _name) : base(_name) {}

    public void Reset() {
        foreach(var b in m_Blocks) {
            b.Reset();
        }
        m_bValid = true;
    }


    /// <summary>
    /// Refuses a null block, an empty name or version, the "NoName"/"NoVersion" defaults that
    /// CBlockName puts in for missing values, and a name that is already registered.
    /// </summary>
    public bool AddBlock(CBlock _block) {
        if (null == _block) {
            Debug.LogError("Add Block is Null for File: " + Name);
            return false;
        }
        if (string.IsNullOrEmpty(_block.Name) || string.IsNullOrEmpty(_block.Version)) {
            Debug.LogError("Add Block Name or Version invalid for File: " + Name);
            return false;
        }
        if (_block.Name.Equals("NoName")) {
            Debug.LogError("Add Block ignored while default Name for File: "+Name);
            return false;
        }
        if (_block.Version.Equals("NoVersion")) {
            Debug.LogError("Add Block ignored while default Version for File: " + Name);
            return false;
        }
        foreach (var b in m_Blocks) {
            if (b.Name.Equals(_block.Name)) {
                Debug.LogError("Add Block filed while Name must be unique for File: " + Name);
                return false;
            }
        }
        m_Blocks.Add(_block);
        return true;
    }


    private CBlock GetBlockForName(string _name) {
        if (string.IsNullOrEmpty(_name))
            return null;
        foreach (var b in m_Blocks) {
            if (_name.Equals(b.Name))
                return b;
        }
        return null;
    }

    /*  [MagicNumber][LengthOfHeader][Header</Header>][LengthOfBlock][Block</Block>]
    *  [LengthOfChildDataBlock][ChildDataBlock</ChildDataBlock>]
    *  [LengthOfChildDataBlock][ChildDataBlock</ChildDataBlock>]
    *  */
    private bool ExportToStream(CMemoryStreamHelper _stream) {
        // The loop keeps going after a failure, so every block is tried, and the result is false
        // if any append failed.
        bool bReturn = true;
        foreach(var block in m_Blocks) {
            if (!_stream.AppendBlock(block.ToStream(), block.Name)) {
                Debug.LogError("CBlockHandlerCore->ExportToStream Append Block failed for File: " + Name + " Block: " + block.Name);
                bReturn = false;
            }
        }
        return bReturn;
    }

    private bool ImportFromStream(CMemoryStreamHelper _stream) {
        // Without the UTF-8 BOM the import stops here, and every block keeps the invalid state
        // Restore gave it.
        if (!_stream.CheckUTF8Bom()) {
            Debug.LogError("CBlockHandlerCore->ImportFromStream Missing UTF8-Bom for File: " + Name);
            return false;
        }

        // The result of FromStream is not used here; each block's outcome is read afterwards
        // through IsValid.
        var l = _stream.CalcBlockRanges(Name);

        foreach (var r in l) {
            var block = GetBlockForName(r.name);
            if (block != null) {
                block.FromStream(ref _stream, r.range, Name);
            }
            else {
                Debug.Log("Overjump Block while not registered. " + r.name);
                continue;
            }
        }

        // Registered blocks that have no range in the file are still invalid from Restore, so they
        // count as failures unless they are OPTIONAL.
        bool valid = true;
        foreach (CBlock d in m_Blocks) {
            if (!d.IsValid) {
                //! Remark as valid while optional
                if (d.IsSaveOptionAttibute(ESaveOption.OPTIONAL)) {
                    d.MarkValid();
                    Debug.LogWarning("CBlockHandlerCore->ImportFromStream Remark Valid while Optional for " + Name + " Block: " + d.Name);
                }
                else {
                    valid = false;
                    Debug.LogError("CBlockHandlerCore->ImportFromStream Block is Invalid for " + Name + " Block: " + d.Name);
                }
            }
        }

        return valid;
    }


    /// <summary>
    /// In the editor "Editor" is put in front of the name: a Name of "profile" gives
    /// persistentDataPath + "/Editorprofile.dat" in the editor and "/profile.dat" otherwise.
    /// </summary>
    protected string GetFile() {
        if (CDralaviaAppInfo.IsInEditor()) {
            return Application.persistentDataPath + "/Editor" + Name + ".dat";
        }
        else {
            return Application.persistentDataPath + "/" + Name + ".dat";
        }
    }

    protected abstract bool StoreStreamToDisk(ref MemoryStream _stream);
    protected abstract bool RestoreToStream(ref MemoryStream _stream);

    public bool Store() {
        // An invalid handler returns true without writing, so the file on disk stays as it was
        // after a failed Restore.
        if (!m_bValid) {
            Debug.LogError("CBlockHandlerCore->Store File is Marked Invalid. Store Ignore for File: " + Name);
            return true;
        }
        CMemoryStreamHelper stream = new CMemoryStreamHelper();
        if (!stream.InitNewStream(true)) {
            Debug.LogError("CBlockHandlerCore->Store MemoryStream Creation failed for File: " + Name);
            return false;
        }
        try {
            // Because && short-circuits, the disk write runs only if every block was exported.
            if (ExportToStream(stream) && StoreStreamToDisk(ref stream.Stream)) {
                Debug.Log("Write Success for " + Name + " with length: " + stream.Length);
                return true;
            }
            Debug.Log("StoreStreamToDisk failed for " + Name);
        }
        catch {
            Debug.LogError("CBlockHandlerCore->Store catch for " + Name);
        }
        return false;
    }


    public bool Restore() {
        Reset();
        // The handler and all its blocks start invalid; only a successful import or a missing file
        // makes them valid again.
        m_bValid = false;

        foreach (var d in m_Blocks) {
            d.MarkInvalid();
        }

        CMemoryStreamHelper stream = new CMemoryStreamHelper();
        if (!stream.InitNewStream(true)) {
            Debug.LogError("CBlockHandlerCore->Restore MemoryStream Creation failed for File: " + Name);
            return false;
        }
        try {
            // A missing, empty or unreadable file counts as a fresh start: all blocks are marked
            // valid, keep their Reset state, and true is returned.
            if (!RestoreToStream(ref stream.Stream)) {
                Debug.LogWarning("CBlockHandlerCore->Restore File Open failed for " + Name);
                foreach (var b in m_Blocks) b.MarkValid();
                m_bValid = true;
                return true;
            }

            // When the import fails, m_bValid stays false, so a later Store writes nothing.
            if (ImportFromStream(stream)) {
                m_bValid = true;
                return true;
            }
        }
        catch {
            Debug.LogError("CBlockHandlerCore->Restore catch for " + Name);
        }
        return false;
    }
}


public class CBlockHandler : CBlockHandlerCore
{
    private CBlockHandler() : base(null) { }
    public CBlockHandler(string _name) : base(_name) { }

    /// <summary>
    /// Static, so one mutex serialises file reads and writes across all handlers; each method
    /// releases it in its finally block.
    /// </summary>
    static System.Threading.Mutex m_Mutex = new System.Threading.Mutex();

    protected override bool StoreStreamToDisk(ref MemoryStream _stream) {
        if (string.IsNullOrEmpty(GetFile()))
            return false;

        m_Mutex.WaitOne();
        System.IO.Stream file = null;
        try {
            // FileMode.Create truncates an existing file, so old bytes beyond the new length don't
            // remain.
            file = new FileStream(GetFile(), FileMode.Create, FileAccess.Write);
            if (null != file) {
                file.Position = 0;
                _stream.Position = 0;

                // GetBuffer returns the backing array, which can be longer than the data, so only
                // Length bytes are written.
                byte[] streamArray = _stream.GetBuffer();

                file.Write(streamArray, 0, (int)_stream.Length);
            }
            else {
                Debug.LogError("CBlockHandler->StoreStreamToDisk: Stream is null for Filename:" + GetFile());
                return false;
            }
        }
        catch (Exception ex) {
            Debug.LogError("CBlockHandler->StoreStreamToDisk: Error saving file: " + GetFile() + ":" + ex.ToString());
            return false;
        }
        finally {
            if (null != file)
                file.Close();
            m_Mutex.ReleaseMutex();
        }

        return true;
    }

    protected override bool RestoreToStream(ref MemoryStream _stream) {
        if (string.IsNullOrEmpty(GetFile()))
            return false;

        Debug.Log("RestoreToStream: " + GetFile());

        m_Mutex.WaitOne();
        System.IO.Stream file = null;
        try {
            file = new FileStream(GetFile(), FileMode.Open, FileAccess.Read);
            if (null != file) {
                file.Position = 0;
                _stream.Position = 0;
                int length = (int)file.Length;
                byte[] buffer = new byte[length];

                // A zero-length file or a short read returns false, which Restore treats like a
                // missing file; the finally block still closes the file and releases the mutex.
                if ((file.Read(buffer, 0, length) != length) || (length == 0)) {
                    return false;
                }
                _stream.Write(buffer, 0, length);
            }
            else {
                Debug.LogError("CBlockHandler->RestoreToStream: Stream is null for Filename:" + GetFile());
                return false;
            }
        }
        catch (Exception ex) {
            Debug.LogWarning("CBlockHandler->RestoreToStream: Error open file: " + GetFile() + ":" + ex.ToString());
            return false;
        }
        finally {
            if (null != file)
                file.Close();
            m_Mutex.ReleaseMutex();
        }

        return true;
    }
}


/// <summary>
/// JsonUtility writes only these public fields. Reset clears the hash and options but keeps the
/// name and version that the CBlock constructor copied in.
/// </summary>
[Serializable]
public class CBlockHeader
{
    public string Name = "NoName";
    public string Version = "NoVersion";
    public string Hash = "";
    public ESaveOption Options = ESaveOption.INVALID;
    public void Reset() {
        Options = ESaveOption.INVALID;
        Hash = "";
    }
}

}
