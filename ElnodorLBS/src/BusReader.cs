/*
 * Decodes fields from a byte buffer in sequence: Initiailize sets the buffer and start offset, and
 * each Read method decodes one value at m_position and moves it past exactly the bytes it used.
 * Callers must therefore read fields in the order they appear. Integers come from BitConverter in
 * the platform's byte order, strings from fixed-length ASCII or GBK spans, and enum values from
 * single bytes. No read checks the remaining length, so reading past the end throws from the array
 * index or from BitConverter.
 */
using System.Text;
using Microsoft.Xna.Framework;

namespace Elnodor.LBS
{

    internal class BusReader
    {
        private byte[] m_bytes;
        private int m_position;
        private static readonly Encoding ASCII = Elnodor.WindowsPhone.Text.ASCIIEncoding.ASCII;
        /// <summary>
        /// Holds the GBK encoding object; ReadGBKString decodes with it.
        /// </summary>
        private static readonly Encoding GB2312 = Elnodor.WindowsPhone.Text.GBKEncoding.GBK;

        public void Initiailize(byte[] bytes)
        {
            this.Initiailize(bytes, 0);
        }

        /// <summary>
        /// A null buffer or negative offset is rejected, but an offset past the end is accepted and
        /// only fails at the first read.
        /// </summary>
        public void Initiailize(byte[] bytes, int position)
        {
            if (bytes == null)
            {
                throw new System.ArgumentNullException("bytes");
            }
            if (position < 0)
            {
                throw new System.ArgumentOutOfRangeException("position");
            }
            this.m_bytes = bytes;
            this.m_position = position;
        }

        public byte ReadByte()
        {
            return this.m_bytes[m_position++];
        }

        public uint ReadUInt32()
        {
            uint result = System.BitConverter.ToUInt32(this.m_bytes, this.m_position);
            this.m_position += 4;
            return result;
        }

        public ushort ReadUInt16()
        {
            ushort result = System.BitConverter.ToUInt16(this.m_bytes, this.m_position);
            this.m_position += 2;
            return result;
        }

        public string ReadTime()
        {
            // Always reads exactly five ASCII bytes and returns the text without parsing it.
            string result = ASCII.GetString(this.m_bytes, this.m_position, 5);
            this.m_position += 5;
            return result;
        }

        public string ReadASCIIString(int count)
        {
            string result = ASCII.GetString(this.m_bytes, this.m_position, count);
            this.m_position += count;
            return result;
        }

        public string ReadGBKString(int count)
        {
            string result = GB2312.GetString(this.m_bytes, this.m_position, count);
            this.m_position += count;
            return result;
        }

        public Point Read4ByteXY()
        {
            // X is the first signed 16-bit value and Y the next; each is widened to int with its
            // sign, so a stored 0xFFFF becomes -1.
            var result = new Point(System.BitConverter.ToInt16(this.m_bytes, this.m_position), System.BitConverter.ToInt16(this.m_bytes, this.m_position + 2));
            this.m_position += 4;
            return result;
        }

        public Point Read8ByteXY()
        {
            // Each half is read as unsigned and then cast to int; in an unchecked context a value
            // above int.MaxValue, such as 3000000000, wraps to a negative int.
            var result = new Point((int)System.BitConverter.ToUInt32(this.m_bytes, this.m_position), (int)System.BitConverter.ToUInt32(this.m_bytes, this.m_position + 4));
            this.m_position += 8;
            return result;
        }

        public PublicTransportMode ReadPublicTransportMode()
        {
            // The enum readers each consume one byte and cast it without validation, so a byte
            // with no named member still yields that numeric enum value.
            return (PublicTransportMode)m_bytes[m_position++];
        }

        public BusLineType ReadBusLineType()
        {
            return (BusLineType)m_bytes[m_position++];
        }

        public SubwayLineType ReadSubwayLineType()
        {
            return (SubwayLineType)m_bytes[m_position++];
        }

        public LineDirection ReadLineDirection()
        {
            return (LineDirection)m_bytes[m_position++];
        }

        public ResultCode ReadResultCode()
        {
            return (ResultCode)m_bytes[m_position++];
        }

        public ResultType ReadResultType()
        {
            return (ResultType)m_bytes[m_position++];
        }

        public TicketRateType ReadTicketRateType()
        {
            return (TicketRateType)m_bytes[m_position++];
        }

        public MonTicketValidity ReadMonTicketValidity()
        {
            return (MonTicketValidity)m_bytes[m_position++];
        }

        public TicketingType ReadTicketingType()
        {
            return (TicketingType)m_bytes[m_position++];
        }

        public StationType ReadStationType()
        {
            return (StationType)m_bytes[m_position++];
        }
    }
}
