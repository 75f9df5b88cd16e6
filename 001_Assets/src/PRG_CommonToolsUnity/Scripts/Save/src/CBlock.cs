/*
 * Save blocks that turn themselves into JSON with Unity's JsonUtility and write it into a
 * CMemoryStreamHelper. Each block has a name and a version, and these fall back to "NoName" and
 * "NoVersion" when given null or empty. A CBlock owns a header and a list of CBlockData children
 * whose names must be unique. ToStream writes the header, the block's own JSON and then each child
 * with its own hash, and FromStream reads them back in that order, checks the hashes and rebuilds
 * the valid flags. Save options come from an AttributeSave on the concrete type, so PRETTYPRINT,
 * IGNOREHASH and OPTIONAL are chosen per class.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Game.Save {

public class CBlockName
{
    public string Name { get; private set; }
    /// <summary>
    /// The private constructor sets the default first, so the public constructor keeps "NoName"
    /// whenever _name is null or empty.
    /// </summary>
    private CBlockName() { Name = "NoName"; }
    public CBlockName(string _name)
        : this()
    {
        if (!string.IsNullOrEmpty(_name))
            Name = _name;
    }

}

public class CBlockNameVersion : CBlockName
{
    public string Version { get; private set; }
    /// <summary>
    /// Passing null to the base gives "NoName", and this sets "NoVersion", so both defaults come
    /// from the same fallback path as empty arguments.
    /// </summary>
    private CBlockNameVersion() : base(null) { Version = "NoVersion"; }
    public CBlockNameVersion(string _name, string _version)
        : base(_name)
    {
        if (!string.IsNullOrEmpty(_version))
            Version = _version;
    }
}

[Serializable]
public abstract class CBlockData : CBlockNameVersion
{

    /// <summary>
    /// The owning CBlock clears this for every child at the start of FromStream, and only a child
    /// that is read successfully sets it back.
    /// </summary>
    private bool m_bValid = true;
    public bool IsValid
    {
        get { return m_bValid; }
    }
    public void MarkInvalid() {
        m_bValid = false;
    }
    public void MarkValid() {
        m_bValid = true;
    }

    public abstract void OnReset();
    /// <summary>
    /// Validity is restored before OnReset runs, so an override of OnReset sees the data as valid.
    /// </summary>
    public void Reset() {
        m_bValid = true;
        OnReset();
    }

    //! returns the Attribute Options. returns DEFAULT if no attribute is present
    public ESaveOption GetAttributeOption() {
        // GetType() is the runtime type, so the attribute on the concrete subclass is the one
        // found.
        var Att = System.Attribute.GetCustomAttribute(GetType(), typeof(AttributeSave)) as AttributeSave;
        if (Att != null)
            return Att.options;
        return ESaveOption.DEFAULT;
    }

    //! returns true while an attribute with the given option is present
    public bool IsSaveOptionAttibute(ESaveOption _option) {
        // ESaveOption is tested as bit flags: the result is true when the attribute's options
        // share any bit with _option. For example, options PRETTYPRINT|OPTIONAL asked for OPTIONAL
        // gives a nonzero AND, so true.
        return (GetAttributeOption() & _option) > 0;
    }

    private CBlockData() : base(null, null) { }
    public CBlockData(string _name, string _version) : base(_name, _version) { }

    //! gets called after deserialization
    public virtual void OnPostDeserialize()
    {

    }
}


[Serializable]
public abstract class CBlock : CBlockNameVersion
{
    /// <summary>
    /// The header carries the name, the version and the combined hash, and it is written in front
    /// of the block's JSON.
    /// </summary>
    private CBlockHeader Header = new CBlockHeader();
    /// <summary>
    /// Children registered through AddDataBlock; ToStream writes them in list order, and FromStream
    /// finds them by name.
    /// </summary>
    private List<CBlockData> BlockData = new List<CBlockData>();
    private bool m_bValid = true;
    public bool Dirty { get; set; }

    public abstract void OnReset();

    public bool IsSaveOptionAttibute(ESaveOption _option) {
        return (GetAttributeOption() & _option) > 0;
    }

    public ESaveOption GetAttributeOption() {
        var Att = System.Attribute.GetCustomAttribute(GetType(), typeof(AttributeSave)) as AttributeSave;
        if (Att != null)
            return Att.options;
        return ESaveOption.DEFAULT;
    }

    public bool IsValid {
        get { return m_bValid; }
    }

    public void MarkInvalid() {
        m_bValid = false;
        // Invalidity spreads to every child, so a load that starts from MarkInvalid needs each
        // child to be read again.
        foreach (var d in BlockData) d.MarkInvalid();
    }

    public void MarkValid() {
        m_bValid = true;
        foreach (var d in BlockData) d.MarkValid();
    }


    private CBlock() : base(null, null) { }
    public CBlock(string _name, string _version) 
        : base(_name, _version) {
            // The resolved name and version are copied, so the header shows the defaults when the
            // constructor arguments were empty.
            Header.Name = this.Name;
            Header.Version = this.Version;
        }

    public void Reset() {
        Header.Reset();
        foreach (var b in BlockData) b.Reset();
        m_bValid = true;
        OnReset();
    }

    /// <summary>
    /// Names are compared with exact, case-sensitive Equals. A duplicate is logged and refused with
    /// false, and the list stays unchanged.
    /// </summary>
    public bool AddDataBlock(CBlockData _data) {
        foreach (var d in BlockData) {
            if (d.Name.Equals(_data.Name)) {
                Debug.LogError("CBlock->AddDataBlock failed while Name must be unique for " + _data.Name);
                return false;
            }
        }
        BlockData.Add(_data);
        return true;
    }

    /// <summary>
    /// A null or empty name returns null; otherwise the first child whose name matches exactly is
    /// returned.
    /// </summary>
    public CBlockData GetBlockForName(string _name) {
        if (string.IsNullOrEmpty(_name))
            return null;
        foreach (var b in BlockData) {
            if (_name.Equals(b.Name))
                return b;
        }
        return null;
    }

    /*  [MagicNumber][LengthOfHeader][Header</Header>][LengthOfBlock][Block</Block>]
     *  [LengthOfChildDataBlock][ChildDataBlock</ChildDataBlock>]
     *  [LengthOfChildDataBlock][ChildDataBlock</ChildDataBlock>]
     *  */
    public CMemoryStreamHelper ToStream() {
        // This block's PRETTYPRINT setting controls the header and block JSON only; each child
        // uses its own attribute.
        bool pretty = IsSaveOptionAttibute(ESaveOption.PRETTYPRINT);
        CMemoryStreamHelper stream = new CMemoryStreamHelper();
        if (null == stream)
            return null;

        stream.InitNewStream(false);
        string jHash = string.Empty;
        // The hash is cleared before the header is serialized, so the hash covers the header
        // without any earlier hash inside it.
        Header.Hash = null;
        string jHeader = JsonUtility.ToJson(Header, pretty);
        // The stored hash is two hashes joined together: the header's, then the block's. For
        // example, "A" for the header and "B" for the block give "AB", and FromStream rebuilds it
        // in the same way.
        jHash += CSaveHelper.CalcHash(ref jHeader);

        // JsonUtility skips private fields that have no SerializeField, so the header, the child
        // list and the valid flag are not part of this JSON.
        string jBlock = JsonUtility.ToJson(this, pretty);
        jHash += CSaveHelper.CalcHash(ref jBlock);

        Header.Hash = jHash;

        // The header is serialized again, now with the hash filled in, and that is what gets
        // written; the hash itself was computed on the empty-hash form.
        jHeader = JsonUtility.ToJson(Header, pretty);

        stream.AppendHeader(ref jHeader);
        stream.AppendBlockData(ref jBlock);

        // A child whose JSON comes out null or empty is logged and left out of the stream, and the
        // other children are still written.
        foreach (CBlockData data in BlockData) {
            string jData = JsonUtility.ToJson(data, data.IsSaveOptionAttibute(ESaveOption.PRETTYPRINT));
            if (string.IsNullOrEmpty(jData)) {
                Debug.LogError("CBlock->AddDataBlock failed for json Export for " + Name + " Data: " + data.Name);
                continue;
            }
            string jChildHash = CSaveHelper.CalcHash(ref jData);
            stream.AppendBlockChildData(data.Name, ref jChildHash, ref jData);
        }
        return stream;

    }

    /// <summary>
    /// Reads the block found in _blockRange; _FileName is used only in log messages. Returns false
    /// as soon as the header or block JSON is missing, empty or unreadable, or the block hash
    /// differs without IGNOREHASH; otherwise it returns whether every non-optional child ended up
    /// valid.
    /// </summary>
    public bool FromStream(ref CMemoryStreamHelper _stream, CMemoryStreamHelper.StreamRange _blockRange, string _FileName) {
        // Reset followed by MarkInvalid leaves the block and all children invalid, so an early
        // return keeps them that way.
        Reset();
        MarkInvalid();
        if (null == _stream) {
            Debug.LogError("CBlock->FromStream failed while stream is null for " + Name);
            return false;
        }

        //! Header
        CMemoryStreamHelper.StreamRange HeaderRange = new CMemoryStreamHelper.StreamRange();
        CMemoryStreamHelper.StreamRange BlockDataRange = new CMemoryStreamHelper.StreamRange();
        // Each search starts where the previous range ended: the header from the block start, the
        // block data from the header end, and each child from the previous child's end.
        if (!_stream.GetNextHeaderRange(ref HeaderRange, _blockRange.start, Name)) {
            Debug.LogError("CBlockHandlerCore->ImportFromStream Missing Header in File: " + _FileName + " Block: " + Name);
            return false;
        }

        string jHeader = _stream.GetRangeAsString(HeaderRange);

        if (string.IsNullOrEmpty(jHeader)) {
            Debug.LogError("CBlockHandlerCore->ImportFromStream Extracted HeaderJson is 0 or empty in  File: " + _FileName + " Block: " + Name);
            return false;
        }

        if (!_stream.GetNextBlockDataRange(ref BlockDataRange, HeaderRange.end, Name)) {

            Debug.LogError("CBlockHandlerCore->ImportFromStream Missing BlockData in File: " + _FileName + " Block: " + Name);
            return false;
        }

        string jBlockData = _stream.GetRangeAsString(BlockDataRange);

        if (string.IsNullOrEmpty(jBlockData)) {
            Debug.LogError("CBlockHandlerCore->ImportFromStream Extracted BlockData is 0 or empty in  File: " + _FileName + " Block: " + Name);
            return false;
        }

        try {
            // The header is filled first, then this block's own fields; if either throws, false is
            // returned and everything stays invalid.
            JsonUtility.FromJsonOverwrite(jHeader, Header);
            JsonUtility.FromJsonOverwrite(jBlockData, this);
        } catch {
            Debug.LogError("CBlockHandlerCore->ImportFromStream Json Read of Header or BlockData failed for  File: " + _FileName + " Block: " + Name);
            return false;
        }

        bool pretty = IsSaveOptionAttibute(ESaveOption.PRETTYPRINT);
        string hash = Header.Hash;
        // This repeats the hashing from ToStream: the hash is cleared and the header serialized
        // again, while the block part hashes the JSON text exactly as read.
        Header.Hash = "";
        string jHashHeader = JsonUtility.ToJson(Header, pretty);
        string jCalcHash = CSaveHelper.CalcHash(ref jHashHeader) + CSaveHelper.CalcHash(ref jBlockData);

        // A mismatch rejects the block unless IGNOREHASH is set; with that option it only warns
        // and carries on.
        if (!jCalcHash.Equals(hash)) {

            if (!IsSaveOptionAttibute(ESaveOption.IGNOREHASH)) {
                Debug.LogError("CBlockHandlerCore->ImportFromStream Block Hash Mismatch for File: " + _FileName + " Block: " + Name);
                return false;
            }
            else {
                Debug.LogWarning("CBlockHandlerCore->ImportFromStream Block Hash Mismatch for File: " + _FileName + " Block: " + Name);
            }
        }

        long LastPos = BlockDataRange.end;
        while (_stream.GetNextChildDataRange(ref BlockDataRange, LastPos, Name)) {
            string filter = "";
            string hashchild = "";
            string jChildData = "";

            // A child entry that cannot be split is skipped, and LastPos moves on so the loop
            // doesn't read the same range again.
            if (!_stream.GetChildDatas(BlockDataRange, ref filter, ref hashchild, ref jChildData)) {
                Debug.LogError("CBlockHandlerCore->ImportFromStream Json Read of ChildData read failed for File: " + _FileName + " Block: " + Name);
                LastPos = BlockDataRange.end;
                continue;
            }

            // File entries with no registered child are skipped. Registered children that have no
            // entry in the file stay invalid.
            CBlockData jsonData = GetBlockForName(filter);
            if (null == jsonData) {
                Debug.Log("Overjump Data Block while not registered. " + filter + " in File: " + _FileName + " Block: " + Name);
                LastPos = BlockDataRange.end;
                continue;
            }
            // Each child's hash is checked against that child's own IGNOREHASH option, not the
            // block's.
            if (!hashchild.Equals(CSaveHelper.CalcHash(ref jChildData))) {
                if (!jsonData.IsSaveOptionAttibute(ESaveOption.IGNOREHASH)) {
                    Debug.LogError("CBlockHandlerCore->ImportFromStream DataBlock Hash Mismatch for File: " + _FileName + " Block: " + Name + " Data: " + jsonData.Name);
                    LastPos = BlockDataRange.end;
                    continue;
                }
                else {
                    Debug.LogWarning("CBlockHandlerCore->ImportFromStream DataBlock Hash Mismatch for File: " + _FileName + " Block: " + Name + " Data: " + jsonData.Name);
                }
            }

            try {
                // If the overwrite or OnPostDeserialize throws, MarkValid is never reached, so
                // that child stays invalid.
                JsonUtility.FromJsonOverwrite(jChildData, jsonData);
                jsonData.OnPostDeserialize();
                jsonData.MarkValid();
            } catch {
                Debug.LogError("CBlockHandlerCore->ImportFromStream Json Read of Data failed for File: " + _FileName + " Block: " + Name + " Data: " + jsonData.Name);
            }
            LastPos = BlockDataRange.end;
        }

        // Invalid OPTIONAL children are marked valid again, and any other invalid child makes the
        // block invalid. For example, with one missing OPTIONAL child and one read child, the
        // result is true; if the missing one is not OPTIONAL, it is false.
        bool bValid = true;
        foreach(CBlockData d in BlockData) {
            if (!d.IsValid) {
                //! Remark as valid while optional
                if (d.IsSaveOptionAttibute(ESaveOption.OPTIONAL)) {
                    d.MarkValid();
                    Debug.LogWarning("CBlock->FromStream Remark Valid while Optional for " + _FileName + " Block: " + d.Name);
                }
                else {
                    bValid = false;
                    Debug.LogError("CBlock->FromStream Block is Invalid for " + _FileName + " Block: " + d.Name);
                }
            }
        }
        m_bValid = bValid;

        return m_bValid;
    }

}

}
