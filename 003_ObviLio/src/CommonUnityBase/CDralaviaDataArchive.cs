/*
 * Writes or reads a sequence of primitive values and strings through one in-memory stream, in a
 * direction fixed by the constructor that was used. The parameterless constructor starts an empty,
 * growable stream for saving, and the byte-array constructor reads from the given bytes. Each
 * Serialize overload takes its value by ref, so one call sequence writes fields when saving and
 * fills the same fields when loading. Values are consumed in stream order, so loading must call
 * the overloads in exactly the order and with exactly the types used when saving. GetAllData hands
 * back the saved bytes, which can then go to the loading constructor.
 */
using System.IO;
using UnityEngine;

namespace DRALAVIA
{
    public class DataArchive
    {
        /// <summary>
        /// Shared by every Serialize call; each read or write advances its position, and that
        /// position is what ties a load to the order of the save.
        /// </summary>
        private MemoryStream memoryStream;
        /// <summary>
        /// Set only in the constructors, so an archive never switches between saving and loading.
        /// </summary>
        private bool WriteMode;

        public DataArchive()
        {
            this.memoryStream = new MemoryStream();
            this.WriteMode = true;
        }

        public DataArchive(byte[] Data)
        {
            // The stream is not writable, so this archive can only read the supplied bytes.
            this.memoryStream = new MemoryStream(Data, false);
            this.WriteMode = false;
        }

        public bool IsSaving
        {
            get { return WriteMode; }
        }

        public bool IsLoading
        {
            get { return !WriteMode; }
        }

        /// <summary>
        /// ToArray returns the full stream contents, whatever the current position is; for a
        /// loading archive this is the input data.
        /// </summary>
        public byte[] GetAllData()
        {
            return this.memoryStream.ToArray();
        }

        public void Reset()
        {
            // In save mode, Reset discards all written bytes by swapping in a fresh stream. In
            // load mode, it rewinds so that the next Serialize calls read again from the first
            // value.
            if (this.WriteMode)
            {
                this.memoryStream.Dispose();
                this.memoryStream = new MemoryStream();
            }
            else
            {
                this.memoryStream.Seek(0, SeekOrigin.Begin);
            }
        }

        // yes this may seem a bit redundant, but
        // i wanted a meaningful error messages
        // if a novice uses this.
        // pass around long, int, short, etc as ref
        public void Serialize(ref long Data)
        {
            // When saving, the argument's value is written. When loading, the argument is
            // overwritten with the next value read, so the caller's variable must be passed as ref
            // in both cases.
            if (WriteMode == true)
            {
                CUtils.WriteToStream(memoryStream, Data);
            }
            else
            {
                Data = CUtils.ReadFromStreamLong(memoryStream);
            }
        }

        public void Serialize(ref int Data)
        {
            if (WriteMode == true)
            {
                CUtils.WriteToStream(memoryStream, Data);
            }
            else
            {
                Data = CUtils.ReadFromStreamInt(memoryStream);
            }
        }

        public void Serialize(ref short Data)
        {
            if (WriteMode == true)
            {
                CUtils.WriteToStream(memoryStream, Data);
            }
            else
            {
                Data = CUtils.ReadFromStreamShort(memoryStream);
            }
        }

        public void Serialize(ref byte[] Data)
        {
            if (WriteMode == true)
            {
                CUtils.WriteToStream(memoryStream, Data);
            }
            else
            {
                // In load mode the caller's array reference is replaced by the array read from the
                // stream; it is not filled in place.
                Data = CUtils.ReadFromStreamByteArray(memoryStream);
            }
        }

        public void Serialize(ref byte Data)
        {
            if (WriteMode == true)
            {
                CUtils.WriteToStream(memoryStream, Data);
            }
            else
            {
                Data = CUtils.ReadFromStreamByte(memoryStream);
            }
        }

        public void Serialize(ref char Data)
        {
            if (WriteMode == true)
            {
                CUtils.WriteToStream(memoryStream, Data);
            }
            else
            {
                Data = CUtils.ReadFromStreamChar(memoryStream);
            }
        }

        public void Serialize(ref float Data)
        {
            if (WriteMode == true)
            {
                CUtils.WriteToStream(memoryStream, Data);
            }
            else
            {
                Data = CUtils.ReadFromStreamFloat(memoryStream);
            }
        }

        public void Serialize(ref double Data)
        {
            if (WriteMode == true)
            {
                CUtils.WriteToStream(memoryStream, Data);
            }
            else
            {
                Data = CUtils.ReadFromStreamDouble(memoryStream);
            }
        }

        public void Serialize(ref bool Data)
        {
            if (WriteMode == true)
            {
                CUtils.WriteToStream(memoryStream, Data);
            }
            else
            {
                Data = CUtils.ReadFromStreamBool(memoryStream);
            }
        }

        public void Serialize(ref string Data)
        {
            if (WriteMode == true)
            {
                CUtils.WriteToStream(memoryStream, Data);
            }
            else
            {
                // Like the other overloads, this replaces the caller's string with the next value
                // read from the stream.
                Data = CUtils.ReadFromStreamString(memoryStream);
            }
        }
    }
}
