/*
 * Reads big-endian fields from a byte buffer filled from a stream, using one cursor that every
 * operation shares. SetData resets the cursor and the saved position to 0, fills DataBuffer
 * through TeleConvertCore.ToBuffer with at most 10240 bytes, and returns that call's count. Read
 * methods return a value and advance past it, Peek methods return the same value without moving,
 * and Skip, GoForward, GoBack and Locate only move the cursor. Encamp saves one position and
 * ReturnCamp restores it. Indexes are not checked against the count SetData returned, and stepping
 * outside the array throws IndexOutOfRangeException.
 */
using System;
using System.IO;

namespace Elnodor.LBS.View
{
    public class TeleViewReader
    {
        /// <summary>
        /// Both the array size and the most bytes SetData will read.
        /// </summary>
        private const int BUFFER_CAPACITY = 10240;
        private const int BYTE_TO_BIT = 8;
        private const int BYTE_SIZE = 1;

        /// <summary>
        /// Byte widths of each field type; each matches the step of the Skip method with the same
        /// name.
        /// </summary>
        private const int N1_SIZE = 1;
        private const int N2_SIZE = 2;
        private const int N4_SIZE = 4;
        private const int I1_SIZE = 1;
        private const int I2_SIZE = 2;
        private const int SWS2_SIZE = 2;
        private const int D2_SIZE = 2;
        private const int TELE_LAYER_TYPE_SIZE = 1;
        private const int TELE_GEOM_TYPE_SIZE = 1;

        private int m_iOffset;
        public int Offset
        {
            get
            {
                return m_iOffset;
            }
        }

        /// <summary>
        /// Holds one saved position; a second Encamp overwrites the first.
        /// </summary>
        private int m_iCampOffset;
        public byte[] DataBuffer = new byte[BUFFER_CAPACITY];

        public int SetData(Stream stream)
        {
            m_iOffset = 0;
            m_iCampOffset = 0;

            // DataBuffer is passed by ref, so the reader keeps whatever array ToBuffer leaves in
            // it.
            return TeleConvertCore.ToBuffer(stream, ref DataBuffer, BUFFER_CAPACITY);
        }


        public int ReadByte()
        {
            return DataBuffer[m_iOffset++];
        }

        public int ReadN1()
        {
            return DataBuffer[m_iOffset++];
        }

        /// <summary>
        /// Casting to sbyte gives a signed result: 0xFF reads as -1 and 0x7F as 127.
        /// </summary>
        public int ReadI1()
        {
            return (sbyte)DataBuffer[m_iOffset++];
        }

        /// <summary>
        /// The high byte ends up in the sign bit of a 16-bit value. For the bytes FF FE: 255
        /// shifted by 8 becomes -256 as an Int16, and OR with 254 gives -2.
        /// </summary>
        public int ReadI2()
        {
            Int16 iResult;

            iResult = DataBuffer[m_iOffset++];
            iResult <<= 8;
            iResult |= DataBuffer[m_iOffset++];

            return iResult;
        }

        /// <summary>
        /// Unsigned: the same bytes FF FE read here as 65534.
        /// </summary>
        public int ReadN2()
        {
            ushort iResult;

            iResult = DataBuffer[m_iOffset++];
            iResult <<= 8;
            iResult |= DataBuffer[m_iOffset++];

            return iResult;
        }

        /// <summary>
        /// Builds the value from four bytes, most significant first, and only then advances by 4.
        /// For example, 00 00 01 02 gives 258.
        /// </summary>
        public UInt32 ReadN4()
        {
            UInt32 iResult;

            iResult = DataBuffer[m_iOffset];
            for (int i = 1; i < sizeof(UInt32); ++i)
            {
                iResult <<= 8;
                iResult |= DataBuffer[m_iOffset + i];
            }
            m_iOffset += (int)sizeof(UInt32);

            return iResult;
        }

        /// <summary>
        /// Reads an unsigned 16-bit value and doubles it. For 00 05 the result is 10, and the
        /// largest result is 131070; only 2 bytes are consumed.
        /// </summary>
        public int ReadSWS2()
        {
            ushort iResult;

            iResult = DataBuffer[m_iOffset++];
            iResult <<= 8;
            iResult |= DataBuffer[m_iOffset++];

            return iResult << 1;
        }

        /// <summary>
        /// Same arithmetic as ReadSWS2: an unsigned 16-bit value doubled.
        /// </summary>
        public int ReadD2()
        {
            ushort iResult;

            iResult = DataBuffer[m_iOffset++];
            iResult <<= 8;
            iResult |= DataBuffer[m_iOffset++];

            return iResult << 1;
        }

        public TeleLayerType ReadTeleLayerType()
        {
            return (TeleLayerType)(DataBuffer[m_iOffset++]);
        }

        public TeleGeomType ReadTeleGeomType()
        {
            return (TeleGeomType)(DataBuffer[m_iOffset++]);
        }


        public int PeekByte()
        {
            return DataBuffer[m_iOffset];
        }

        public int PeekN1()
        {
            return DataBuffer[m_iOffset];
        }

        public int PeekI1()
        {
            return (sbyte)DataBuffer[m_iOffset];
        }

        public int PeekI2()
        {
            Int16 iResult;

            iResult = DataBuffer[m_iOffset + 0];
            iResult <<= 8;
            iResult |= DataBuffer[m_iOffset + 1];

            return iResult;
        }

        public int PeekN2()
        {
            ushort iResult;

            iResult = DataBuffer[m_iOffset + 0];
            iResult <<= 8;
            iResult |= DataBuffer[m_iOffset + 1];

            return iResult;
        }

        public UInt32 PeekN4()
        {
            UInt32 iResult;

            iResult = DataBuffer[m_iOffset];
            for (int i = 1; i < sizeof(UInt32); ++i)
            {
                iResult <<= 8;
                iResult |= DataBuffer[m_iOffset + i];
            }

            return iResult;
        }

        public int PeekSWS2()
        {
            ushort iResult;

            iResult = DataBuffer[m_iOffset + 0];
            iResult <<= 8;
            iResult |= DataBuffer[m_iOffset + 1];

            return iResult << 1;
        }

        public int PeekD2()
        {
            ushort iResult;

            iResult = DataBuffer[m_iOffset + 0];
            iResult <<= 8;
            iResult |= DataBuffer[m_iOffset + 1];

            return iResult << 1;
        }

        public TeleLayerType PeekTeleLayerType()
        {
            return (TeleLayerType)(DataBuffer[m_iOffset]);
        }

        public TeleGeomType PeekTeleGeomType()
        {
            return (TeleGeomType)(DataBuffer[m_iOffset]);
        }


        public void Locate(int position)
        {
            m_iOffset = position;
        }

        public void SkipByte()
        {
            m_iOffset += 1;
        }

        public void SkipN1()
        {
            m_iOffset += 1;
        }

        public void SkipN2()
        {
            m_iOffset += 2;
        }

        public void SkipI1()
        {
            m_iOffset += 1;
        }

        public void SkipI2()
        {
            m_iOffset += 2;
        }

        /// <summary>
        /// Moves 2 bytes, the stored width, even though ReadSWS2 returns a doubled value.
        /// </summary>
        public void SkipSWS2()
        {
            m_iOffset += 2;
        }

        public void SkipD2()
        {
            m_iOffset += 2;
        }

        public void SkipTeleLayerType()
        {
            m_iOffset += 1;
        }

        public void SkipTeleGeomType()
        {
            m_iOffset += 1;
        }

        public void GoForward(int offset)
        {
            m_iOffset += offset;
        }

        /// <summary>
        /// Nothing stops the cursor going below 0; the next read then throws.
        /// </summary>
        public void GoBack(int offset)
        {
            m_iOffset -= offset;
        }

        /// <summary>
        /// Use with ReturnCamp to read ahead and then come back to a saved point. SetData resets
        /// the saved point to 0.
        /// </summary>
        public void Encamp()
        {
            m_iCampOffset = m_iOffset;
        }

        public void ReturnCamp()
        {
            m_iOffset = m_iCampOffset;
        }
    }
}
