/*
 * Sequential reader over a byte buffer handed in by SetData. Each Read method decodes a value at
 * the cursor m_iStart and moves the cursor past it, so callers must read fields in the buffer's
 * exact order. GoForward, GoBack and Locate move the cursor without reading.
 */
using System;
using Microsoft.Xna.Framework;

namespace Elnodor.LBS
{
    /// <summary>
    /// 路线读取器
    /// </summary>
    public class RouteReader
    {
        byte[] m_data;
        int m_iStart;

        ///<summary>
        ///通信模块调用, 设置读取的数据缓冲区
        ///</summary>
        public void SetData(byte[] data,int size)
        {
            // Resets the cursor to 0, so a reused reader starts at the new buffer's first byte.
            m_data = data;
            m_iStart = 0;
        }
        ///<summary>
        ///读取一个字节
        ///</summary>
        public int ReadByte()
        {
            return m_data[m_iStart++];
        }

        ///<summary>
        ///读取两个字节
        ///</summary>
        public int Read2Byte()
        {
            // BitConverter uses machine byte order and returns a signed value, so the bytes FF FF
            // give -1, not 65535.
            short val = BitConverter.ToInt16(m_data, m_iStart);
            m_iStart += 2;
            return val;
        }
       
        ///<summary>
        ///读取四个字节
        ///</summary>
        public int Read4Byte()
        {
            int val = BitConverter.ToInt32(m_data, m_iStart);
            m_iStart += 4;
            return val;
        }

        ///<summary>
        ///读取道路类型
        ///</summary>
        public LinkType ReadLinkType()
        {
            // One byte is taken as an ASCII character and parsed case-sensitively: a digit such as
            // '3' gives the member with value 3, a letter must match a one-character member name,
            // and anything else throws.
            return (LinkType)Enum.Parse(typeof(LinkType), 
                WindowsPhone.Text.ASCIIEncoding.ASCII.GetString(
                m_data, m_iStart++, 1), false);
        }

        ///<summary>
        ///读取GBK格式的字符串
        ///</summary>
        ///<param name="count">读取长度</param>
        public string ReadGBKString(int count)
        {
            string gbkString = WindowsPhone.Text.GBKEncoding.GBK.GetString(m_data, m_iStart, count);
            m_iStart += count;
            return gbkString;
        }

        ///<summary>
        ///读取XY坐标(4字节)
        ///</summary>
        public Point Read4ByteXY()
        {
            // Each coordinate is a signed 16-bit value, with X in the first two bytes and Y in the
            // next two.
            Point data = new Point(BitConverter.ToInt16(m_data, m_iStart), BitConverter.ToInt16(m_data, m_iStart + 2));
            m_iStart += 4;
            return data;
        }

        /// <summary>
        /// 读取XY坐标(8字节)
        /// </summary>
        public Point Read8ByteXY()
        {
            // Same layout as Read4ByteXY, but with signed 32-bit X then Y.
            Point data = new Point(BitConverter.ToInt32(m_data, m_iStart), BitConverter.ToInt32(m_data, m_iStart + 4));
            m_iStart += 8;
            return data;
        }

        ///<summary>
        ///读取结果标志码
        ///</summary>
        public ResultCode ReadResultCode()
        {
            return (ResultCode)m_data[m_iStart++];
            
        }

        ///<summary>
        ///读取引导方向
        ///</summary>
        public GuidDirectionType ReadGuidDirectionType()
        {
            // The byte is cast through sbyte, so values 128 to 255 become negative (byte 0xFF
            // gives -1); the other byte readers stay unsigned.
            return (GuidDirectionType)(sbyte)m_data[m_iStart++];
        }

        ///<summary>
        ///读取分岔类型
        ///</summary>
        public GuidCodeType ReadGuidCodeType()
        {
            return (GuidCodeType)m_data[m_iStart++];
        }

        ///<summary>
        ///指针移动
        ///</summary>
        public void GoForward(int offset)
        {
            m_iStart += offset;
        }
        /// <summary>
        /// 指针移动
        /// </summary>
        /// <param name="offset"></param>
        public void GoBack(int offset)
        {
            // No bounds are checked here, so the cursor may go negative and the next read then
            // throws.
            m_iStart -= offset;
        }
        /// <summary>
        /// 指针定位
        /// </summary>
        /// <param name="position"></param>
        public void Locate(int position)
        {
            m_iStart = position;
        }
        ///<summary>
        ///获取当前数据读取指针的偏移值
        ///</summary>
        public int GetCurrentPosition()
        {
            return m_iStart;
        }
    }
}
