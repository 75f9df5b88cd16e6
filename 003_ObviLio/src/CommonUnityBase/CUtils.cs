using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// stream serialisation of the basic types (little endian; arrays and strings as int length + bytes, null as length 0),
/// the frame timer of the master manager and small helpers
/// </summary>
public static class CUtils
{
    public static void WriteToStream(Stream _Stream, long _Value) { WriteBytes(_Stream, BitConverter.GetBytes(_Value)); }
    public static void WriteToStream(Stream _Stream, int _Value) { WriteBytes(_Stream, BitConverter.GetBytes(_Value)); }
    public static void WriteToStream(Stream _Stream, short _Value) { WriteBytes(_Stream, BitConverter.GetBytes(_Value)); }
    public static void WriteToStream(Stream _Stream, byte _Value) { _Stream.WriteByte(_Value); }
    public static void WriteToStream(Stream _Stream, char _Value) { WriteBytes(_Stream, BitConverter.GetBytes(_Value)); }
    public static void WriteToStream(Stream _Stream, float _Value) { WriteBytes(_Stream, BitConverter.GetBytes(_Value)); }
    public static void WriteToStream(Stream _Stream, double _Value) { WriteBytes(_Stream, BitConverter.GetBytes(_Value)); }
    public static void WriteToStream(Stream _Stream, bool _Value) { WriteBytes(_Stream, BitConverter.GetBytes(_Value)); }

    public static void WriteToStream(Stream _Stream, byte[] _Value)
    {
        WriteToStream(_Stream, _Value == null ? 0 : _Value.Length);
        if (_Value != null)
            WriteBytes(_Stream, _Value);
    }

    public static void WriteToStream(Stream _Stream, string _Value)
    {
        WriteToStream(_Stream, _Value == null ? null : Encoding.UTF8.GetBytes(_Value));
    }

    public static long ReadFromStreamLong(Stream _Stream) { return BitConverter.ToInt64(ReadBytes(_Stream, 8), 0); }
    public static int ReadFromStreamInt(Stream _Stream) { return BitConverter.ToInt32(ReadBytes(_Stream, 4), 0); }
    public static short ReadFromStreamShort(Stream _Stream) { return BitConverter.ToInt16(ReadBytes(_Stream, 2), 0); }
    public static byte ReadFromStreamByte(Stream _Stream) { return ReadBytes(_Stream, 1)[0]; }
    public static char ReadFromStreamChar(Stream _Stream) { return BitConverter.ToChar(ReadBytes(_Stream, 2), 0); }
    public static float ReadFromStreamFloat(Stream _Stream) { return BitConverter.ToSingle(ReadBytes(_Stream, 4), 0); }
    public static double ReadFromStreamDouble(Stream _Stream) { return BitConverter.ToDouble(ReadBytes(_Stream, 8), 0); }
    public static bool ReadFromStreamBool(Stream _Stream) { return BitConverter.ToBoolean(ReadBytes(_Stream, 1), 0); }
    public static byte[] ReadFromStreamByteArray(Stream _Stream) { return ReadBytes(_Stream, ReadFromStreamInt(_Stream)); }
    public static string ReadFromStreamString(Stream _Stream) { return Encoding.UTF8.GetString(ReadFromStreamByteArray(_Stream)); }

    static void WriteBytes(Stream _Stream, byte[] _Bytes)
    {
        _Stream.Write(_Bytes, 0, _Bytes.Length);
    }

    /// <summary>
    /// throws EndOfStreamException when the stream holds less
    /// </summary>
    static byte[] ReadBytes(Stream _Stream, int _Count)
    {
        byte[] bytes = new byte[_Count];
        _Stream.ReadExactly(bytes, 0, _Count);
        return bytes;
    }

    /// <summary>
    /// name of an object that the framework creates for itself (e.g. the master manager's updater)
    /// </summary>
    public static string GetSystemStringPrefix(string _Name)
    {
        return "__" + _Name;
    }

    /// <summary>
    /// time of the frame not affected by Time.timeScale, set by UpdateTimer()
    /// </summary>
    public static float DeltaTimeUnaffected { get; private set; }

    /// <summary>
    /// called once a frame by the master manager: returns the frame's (scaled) time and keeps the unscaled one
    /// </summary>
    public static float UpdateTimer()
    {
        DeltaTimeUnaffected = Time.unscaledDeltaTime;
        return Time.deltaTime;
    }

    /// <summary>
    /// MD5 of the UTF8 string as 32 lower case hex digits
    /// </summary>
    public static string MD5Sum(string _String)
    {
        return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(_String))).ToLowerInvariant();
    }
}
