/*
 * Exercises the block storage. Values are packed into a byte archive and written as versioned
 * blocks; the storage is saved to a stream, stored on disk and read back through the desktop
 * provider, then loaded into a new storage that reports for each block whether it loaded. Further
 * tests check that a corrupted block is dropped on its own, that reading into a larger buffer
 * leaves the block unchanged, that saving an unchanged storage reports nothing written, and the
 * protected value and the heap enumerator.
 */
using System;
using System.IO;
using System.Threading;
using DRALAVIA;
using Xunit;

namespace Game.Tests.ObviLio
{
    /// <summary>
    /// Archived values in storage blocks, saved through the desktop provider, reloaded, corruption found
    /// </summary>
    [Collection("ObviLio")]
    public class StorageTests
    {
        /// <summary>
        /// Starts every storage from a load of an empty stream, so writes and saves work on a
        /// loaded storage, as they do on the reloaded ones.
        /// </summary>
        static CDataStorage NewStorage()
        {
            CDataStorage storage = new CDataStorage(16, 4, 64);
            storage.Load(new MemoryStream());
            return storage;
        }

        static byte[] SaveAndReadBack(CDataStorage _Storage, string _Dir)
        {
            MemoryStream stream = new MemoryStream();
            // Save returns true here because the storage has changed blocks to write.
            Assert.True(_Storage.Save(stream, false, null));
            DesktopPlatformStorageProvider provider = new DesktopPlatformStorageProvider(_Dir);
            SaveDataResult saved = SaveDataResult.Failed;
            // The result is read right after the call, so the test relies on the provider calling
            // back before SaveData returns; the file name joins the name with the user number as
            // two digits.
            provider.SaveData("Profile", 1, stream.ToArray(), (_Name, _User, _Result) => saved = _Result);
            Assert.Equal(SaveDataResult.Successful, saved);
            Assert.True(File.Exists(Path.Combine(_Dir, "Profile01.dat")));
            byte[] loaded = null;
            provider.LoadData("Profile", 1, (_Name, _User, _Result, _Data) => loaded = _Data);
            return loaded;
        }

        [Fact]
        public void BlocksAreSavedReloadedAndCorruptionIsFound()
        {
            DataArchive archive = new DataArchive();
            int coins = 1234; string name = "Rex"; float volume = 0.5f; bool tutorial = true;
            // A reader must call Serialize in this same order and with the same types to get the
            // values back.
            archive.Serialize(ref coins); archive.Serialize(ref name); archive.Serialize(ref volume); archive.Serialize(ref tutorial);
            // 300 bytes of one value give a pattern that the corruption step can find in the saved
            // file.
            byte[] big = new byte[300];
            for (int i = 0; i < big.Length; i++)
                big[i] = 0xAB;

            CDataStorage storage = NewStorage();
            // Block 0 gets version 3, and block 1 is written with no version given.
            storage.WriteDataBlock(0, archive.GetAllData(), 3);
            storage.WriteDataBlock(1, big);
            string dir = Path.Combine(Path.GetTempPath(), "obvilio_" + Guid.NewGuid().ToString("N"));
            byte[] file = SaveAndReadBack(storage, dir);

            CDataStorage reloaded = new CDataStorage(16, 4, 64);
            // Each entry of Load's result tells whether that block loaded; all of them load here.
            Assert.Equal(new[] { true, true, true, true }, reloaded.Load(new MemoryStream(file)));
            Assert.Equal(3, reloaded.GetDataBlockVersion(0));
            Assert.Equal(big, reloaded.ReadDataBlock(1, null));
            // Asking block 0 for version 2 gives null because the block was written as version 3.
            Assert.Null(reloaded.ReadDataBlock(0, null, 2));
            DataArchive reader = new DataArchive(reloaded.ReadDataBlock(0, null, 3));
            int c = 0; string n = null; float v = 0f; bool t = false;
            reader.Serialize(ref c); reader.Serialize(ref n); reader.Serialize(ref v); reader.Serialize(ref t);
            Assert.Equal((1234, "Rex", 0.5f, true), (c, n, v, t));

            // the async crc of the block's data is the checksum kept in its header
            uint asyncCrc = 0;
            ManualResetEventSlim done = new ManualResetEventSlim();
            // The async checksum type is reached by name through reflection, and its constructor
            // takes the data and a callback for the result.
            Type asyncType = typeof(CDataStorage).Assembly.GetType("CDralaviaAsyncCrc");
            Activator.CreateInstance(asyncType, big, (Action<uint>)(_Crc => { asyncCrc = _Crc; done.Set(); }));
            // Waits up to five seconds for the callback to set the event.
            Assert.True(done.Wait(5000));
            // The header keeps the checksum as an int, so the uint result is cast before the
            // comparison.
            Assert.Equal(reloaded.GetDataBlockChecksum(1), (int)asyncCrc);

            // one flipped byte in block 1's data: that block is dropped, the others stay
            file[IndexOf(file, new byte[] { 0xAB, 0xAB, 0xAB, 0xAB }) + 2] ^= 0xFF;
            CDataStorage corrupt = new CDataStorage(16, 4, 64);
            Assert.Equal(new[] { true, false, true, true }, corrupt.Load(new MemoryStream(file)));
            // The dropped block reads back empty, not null.
            Assert.Empty(corrupt.ReadDataBlock(1, null));
            Assert.Equal(reloaded.ReadDataBlock(0, null), corrupt.ReadDataBlock(0, null));
        }

        [Fact]
        public void ReadingIntoALargerBufferKeepsTheBlockIntact()
        {
            CDataStorage storage = NewStorage();
            storage.WriteDataBlock(0, new byte[] { 1, 2, 3 });
            storage.ReadDataBlock(0, new byte[64]); // a reused buffer, larger than the data
            MemoryStream stream = new MemoryStream();
            Assert.True(storage.Save(stream, false, null));
            CDataStorage reloaded = new CDataStorage(16, 4, 64);
            Assert.Equal(new[] { true, true, true, true }, reloaded.Load(new MemoryStream(stream.ToArray())));
            // The reload still holds three bytes, so the 64-byte buffer did not change the stored
            // length.
            Assert.Equal(new byte[] { 1, 2, 3 }, reloaded.ReadDataBlock(0, null));
        }

        [Fact]
        public void UnchangedBlocksAreNotWrittenAgain()
        {
            CDataStorage storage = NewStorage();
            storage.WriteDataBlock(0, new byte[] { 1, 2, 3 });
            Assert.True(storage.Save(new MemoryStream(), false, null));
            storage.WriteDataBlock(0, new byte[] { 1, 2, 3 });
            // Writing identical bytes leaves the block unchanged, so Save returns false; different
            // bytes make it return true again.
            Assert.False(storage.Save(new MemoryStream(), false, null));
            storage.WriteDataBlock(0, new byte[] { 1, 2, 4 });
            Assert.True(storage.Save(new MemoryStream(), false, null));
        }

        [Fact]
        public void ProtectedValueKeepsItsValue()
        {
            CProtectedUInt money = new CProtectedUInt(1234);
            // The expected result is 1000, neither 1234 + 1000 nor 1234 - 1000, so changeValue
            // replaces the value.
            money.changeValue(1000);
            money.recalculate();
            Assert.Equal(1000u, money.getValue());
            money.resetValue();
            Assert.Equal(0u, money.getValue());
        }

        [Fact]
        public void HeapEnumeratorGivesEachElementOnceFromTheFirstAndAgainAfterReset()
        {
            // With 3 the enumerator gives only the first three entries of the array, so the 0 is
            // never returned.
            CDralaviaHeapEnumerator<int> heap = new CDralaviaHeapEnumerator<int>(new[] { 7, 3, 5, 0 }, 3);
            System.Collections.Generic.List<int> seen = new System.Collections.Generic.List<int>();
            while (heap.MoveNext())
                seen.Add(heap.Current);
            heap.Reset();
            Assert.True(heap.MoveNext());
            seen.Add(heap.Current);
            // The elements come in array order, and after Reset the first one is returned again.
            Assert.Equal(new[] { 7, 3, 5, 7 }, seen);
        }

        /// <summary>
        /// Linear search for the first position where the pattern matches, giving -1 when it never
        /// does.
        /// </summary>
        static int IndexOf(byte[] _Data, byte[] _Pattern)
        {
            for (int i = 0; i + _Pattern.Length <= _Data.Length; i++)
            {
                if (_Data.AsSpan(i, _Pattern.Length).SequenceEqual(_Pattern))
                    return i;
            }
            return -1;
        }
    }
}
