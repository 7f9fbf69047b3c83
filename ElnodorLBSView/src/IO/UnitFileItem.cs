/*
 * Stores the data for one unit as a single isolated-storage file. The file starts with a header
 * table of fixed 8-byte entries, one per block of the unit's level, each holding an Int32 offset
 * and an Int32 length. Block data follows the header. Create makes the directories and sizes a new
 * header, and Load opens an existing file or returns null. Write appends a block's bytes and then
 * points its header entry at them. TryGetStream reads that entry back and exposes the bytes as a
 * section of the file. All instances share one scratch buffer and one SectionStream, so calls must
 * not overlap.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using Elnodor.WindowsPhone;
using Elnodor.WindowsPhone.IO;

namespace Elnodor.LBS.View.IO
{
    sealed class UnitFileItem : IDisposable
    {
        /// <summary>
        /// The per-application user store, opened once for the whole type in the static
        /// constructor.
        /// </summary>
        static readonly IsolatedStorageFile s_rootFile;

        const Int32 INT32_SIZE = sizeof(Int32);

        /// <summary>
        /// A 4-byte scratch buffer that every instance uses to read and write header Int32 values.
        /// </summary>
        static readonly Byte[] s_bytes = new Byte[INT32_SIZE];

        /// <summary>
        /// Each header entry is the block's data offset followed by its data length, 8 bytes in
        /// all.
        /// </summary>
        const Int32 BLOCK_HEADER_SIZE = sizeof(Int32) * 2;

        /// <summary>
        /// A single instance is handed out by every TryGetStream call. A caller must finish with
        /// one returned stream before the next call re-points it.
        /// </summary>
        static readonly SectionStream s_sectionStream = new SectionStream();

        static UnitFileItem()
        {
            s_rootFile = IsolatedStorageFile.GetUserStoreForApplication();
        }

        public readonly UnitId UnitId;

        private readonly IsolatedStorageFileStream m_stream;

        internal Int32 TimeLine;


        private UnitFileItem(UnitId unitId, IsolatedStorageFileStream stream)
        {
            this.UnitId = unitId;
            this.m_stream = stream;
        }


        /// <summary>
        /// The level directory and the second directory are created first if they are absent,
        /// because the file is created inside them.
        /// </summary>
        public static UnitFileItem Create(UnitId unitId)
        {
            var levelDirectory = unitId.ToViewLevelPath();

            if (!s_rootFile.DirectoryExists(levelDirectory))
            {
                s_rootFile.CreateDirectory(levelDirectory);
            }

            var otherDirectory = unitId.ToViewLevelXPath();

            if (!s_rootFile.DirectoryExists(otherDirectory))
            {
                s_rootFile.CreateDirectory(otherDirectory);
            }

            // IsolatedStorageFile.CreateFile replaces any existing file with this name, so earlier
            // block data for the unit is lost.
            var stream = s_rootFile.CreateFile(unitId.ToFilename());
            InitializeStream(stream, unitId);

            return new UnitFileItem(unitId, stream);
        }

        /// <summary>
        /// Returns null instead of throwing when either directory or the file is missing. Only an
        /// existing file is opened.
        /// </summary>
        public static UnitFileItem Load(UnitId unitId)
        {
            var levelDirectory = unitId.ToViewLevelPath();

            if (!s_rootFile.DirectoryExists(levelDirectory))
            {
                return null;
            }

            var otherDirectory = unitId.ToViewLevelXPath();

            if (!s_rootFile.DirectoryExists(otherDirectory))
            {
                return null;
            }

            var filename = unitId.ToFilename();

            if (!s_rootFile.FileExists(filename))
            {
                return null;
            }

            var stream = s_rootFile.OpenFile(filename, FileMode.Open);
            return new UnitFileItem(unitId, stream);
        }

        private static void InitializeStream(IsolatedStorageFileStream stream, UnitId unitId)
        {
            var unitLevel = UnitRule.Levels[(Int32)unitId.Level];
            var blockNum = unitLevel.TotalBlockCount;

            // For example, a level with 64 blocks gets a 512-byte header. All data goes after it,
            // so a stored offset is never 0, and offset 0 can mean "not stored".
            stream.SetLength(blockNum * BLOCK_HEADER_SIZE);
        }

        /// <summary>
        /// Maps a block to its row-major slot in the header, using its coordinates modulo the
        /// level's block counts. For example, with 8×8 blocks, X=19 and Y=10 give xOffset 3 and
        /// yOffset 2, so the slot is 2*8+3 = 19 and the entry starts at byte 152.
        /// </summary>
        private static Int32 CalcBlockHeaderNumber(BlockId blockId)
        {
            var level = UnitRule.Levels[(Int32)blockId.Level];
            var xOffset = blockId.X % level.XBlockCount;
            var yOffset = blockId.Y % level.YBlockCount;

            var num = yOffset * level.XBlockCount + xOffset;
            return num;
        }

        private static Boolean ReadOffsetAndLength(Stream stream, BlockId blockId, out Int32 offset, out Int32 length)
        {
            var blockHeaderNumber = CalcBlockHeaderNumber(blockId);
            stream.Seek(blockHeaderNumber * BLOCK_HEADER_SIZE, SeekOrigin.Begin);

            // BitConverter reads in the machine's byte order. Write stores values low byte first,
            // which matches on little-endian hardware.
            stream.Read(s_bytes, 0, s_bytes.Length);
            offset = BitConverter.ToInt32(s_bytes, 0);
            // Offset 0 marks an entry that has not been written, so the length bytes are not read.
            if (offset == 0)
            {
                length = 0;
                return false;
            }

            stream.Read(s_bytes, 0, s_bytes.Length);
            length = BitConverter.ToInt32(s_bytes, 0);

            return true;
        }

        public Boolean TryGetStream(BlockId blockId, out SectionStream stream)
        {
            Int32 offset, length;

            if (!ReadOffsetAndLength(m_stream, blockId, out offset, out length))
            {
                stream = null;
                return false;
            }

            // The returned stream covers only this block's bytes inside the unit file.
            s_sectionStream.SetSection(m_stream, offset, length);
            stream = s_sectionStream;
            return true;
        }

        public void Write(BlockId blockId, Byte[] bytes, Int32 start, Int32 length)
        {
            // Captured before the append, so it is the position where the new bytes will begin.
            var newOffset = (Int32)m_stream.Length;

            // 指针移到文件最后写入数据
            m_stream.Seek(0, SeekOrigin.End);
            m_stream.Write(bytes, start, length);

            // 移到 BlockItem 头信息，写入偏移量和长度
            var blockHeaderNumber = CalcBlockHeaderNumber(blockId);
            // Writing the same block again appends fresh bytes and re-points its entry. The older
            // bytes stay in the file, and the file keeps growing.
            m_stream.Seek(blockHeaderNumber * BLOCK_HEADER_SIZE, SeekOrigin.Begin);

            {
                // The offset is encoded low byte first, and the length below the same way.
                s_bytes[0] = (Byte)(newOffset >> 0);
                s_bytes[1] = (Byte)(newOffset >> 8);
                s_bytes[2] = (Byte)(newOffset >> 16);
                s_bytes[3] = (Byte)(newOffset >> 24);
                m_stream.Write(s_bytes, 0, s_bytes.Length);
            }
            {
                s_bytes[0] = (Byte)(length >> 0);
                s_bytes[1] = (Byte)(length >> 8);
                s_bytes[2] = (Byte)(length >> 16);
                s_bytes[3] = (Byte)(length >> 24);
                m_stream.Write(s_bytes, 0, s_bytes.Length);
            }

            // Flushed only after both the data and its header entry are written.
            m_stream.Flush();
        }

        public void Dispose()
        {
            // Closes the unit file that the shared SectionStream may still be set to.
            m_stream.Dispose();
        }
    }
}
