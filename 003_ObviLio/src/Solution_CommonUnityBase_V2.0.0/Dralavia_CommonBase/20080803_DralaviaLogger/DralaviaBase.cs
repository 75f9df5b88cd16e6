/*
 * Declares shared enumerations and a storage contract: bit-flag log categories and levels, a
 * seek-origin enum in the Dralavia.IO namespace, and a callback-based load, save and delete
 * interface whose delegates report outcomes through the result enums below.
 */
using System;
using System.Diagnostics;
using System.IO;
using Dralavia;

namespace Dralavia.IO
{
    public enum SeekOrigin { Begin, Current, End };
}

/// <summary>
/// Each value is a distinct power of two, so categories combine with bitwise OR, for example GUI |
/// Sound is 0x14.
/// </summary>
[Flags]
public enum CDralaviaLogType
{
    Default = 0x01,
    Editor = 0x02,
    GUI = 0x04,
    Communication = 0x08,
    Sound = 0x10,
    Match = 0x20,
    AI = 0x40,
    Facebook = 0x80,
    IO = 0x100,
    Logic = 0x200,
    Mail = 0x400,
    AssetProcessor = 0x800,
    Memory = 0x1000,
    Tk2d = 0x2000,
    Entity = 0x4000,
    WWISE = 0x8000,
    WAITING_FOR_MERGE = 0x10000
}

[Flags]
public enum CDralaviaLogLevel
{
    Debug = 0x01,
    Warning = 0x02,
    Error = 0x04
}

public interface IStorageProvider
{
    bool LoadData(string SaveName, int UserIndex, Action<string, int, LoadDataResult, byte[]> OnCompletedDelegate);
    bool SaveData(string SaveName, int UserIndex, byte[] Data, Action<string, int, SaveDataResult> OnCompletedDelegate);
    bool DeleteData(string SaveName, int UserIndex, Action<string, int, DeleteDataResult> OnCompletedDelegate);
}

public enum LoadDataResult
{
    Successful,
    Corrupted,
    Empty,
    DoesNotExist
}

public enum SaveDataResult
{
    Successful,
    Failed
}

public enum DeleteDataResult
{
    Successful,
    DoesNotExist,
    Failed
}
