using System.IO;
using System.IO.Compression;

namespace Elnodor.WindowsPhone.Compression
{
    /// <summary>
    /// 读取时解压GZip数据的流
    /// </summary>
    public class GZipInputStream : GZipStream
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="baseInputStream">GZip压缩的数据流</param>
        public GZipInputStream(Stream baseInputStream)
            : base(baseInputStream, CompressionMode.Decompress)
        {
        }
    }
}
