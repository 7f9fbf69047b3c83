/*
 * Extension helpers for turning raw file bytes into layer data. One drains a stream into a
 * growable buffer; the others read the single byte at an offset and cast it to TeleLayerType or
 * TeleGeomType.
 */
using System;
using System.Text;
using Microsoft.Xna.Framework;
using Elnodor.WindowsPhone;
using System.IO;

namespace Elnodor.LBS.View
{
    /// <summary>
    /// 将从文件中读取的byte数据转化为具体的数据的实用工具类
    /// </summary>
    static class TeleConvertCore
    {
        /// <summary>
        /// Reads until Stream.Read returns 0, growing the buffer by BUFFER_EXTEND_SIZE bytes
        /// whenever it fills and handing the enlarged array back through ref; the result is the
        /// total byte count. For example, with a 4-byte buffer and a 6-byte stream, 4 bytes fill
        /// the buffer, it grows to 10244, 2 more bytes arrive, the next read returns 0, and 6 is
        /// returned.
        /// </summary>
        public static int ToBuffer(this Stream stream, ref byte[] buffer, int readCount)
        {
            int readAmount = 0, writeAmount, amount;
            do
            {
                writeAmount = buffer.Length - readAmount;
                if (writeAmount == 0)
                {
                    byte[] temp = new byte[buffer.Length + BUFFER_EXTEND_SIZE];
                    Array.Copy(buffer, temp, buffer.Length);
                    buffer = temp;
                    writeAmount = buffer.Length - readAmount;
                }
                amount = stream.Read(buffer, readAmount, writeAmount);
                readAmount += amount;
            } while (amount != 0);
            return readAmount;
        }

        /// <summary>
        /// 将byte类型转化为Teletype
        /// </summary>
        /// <param name="data">需要转化的byte数组</param>
        /// <param name="offset">读取后的偏置量</param>
        /// <returns></returns>
        public static TeleLayerType ReadTeleLayerType(this byte[] data, int offset)
        {
            // Any byte value from 0 to 255 is cast directly, whether or not the enum names it.
            return (TeleLayerType)data[offset];
        }

        /// <summary>
        /// 将byte类型转化为TeleGeomType
        /// </summary>
        /// <param name="data">需要转化的byte数组</param>
        /// <param name="offset">读取后的偏置量</param>
        /// <returns></returns>
        public static TeleGeomType ReadTeleGeomType(this byte[] data, int offset)
        {
            return (TeleGeomType)data[offset];
        }



        private const int BYTE_TO_BIT = 8;
        private static System.Text.Encoding s_Encoding = System.Text.Encoding.Unicode;
        private const int BUFFER_EXTEND_SIZE = 1024 * 10;
        public const int BYTE_SIZE = sizeof(byte);
    }
}
