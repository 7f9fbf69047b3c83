using System;
using System.IO;
using System.IO.IsolatedStorage;

namespace Elnodor.WindowsPhone.IO
{
    /// <summary>
    /// 数据流的扩展方法
    /// </summary>
    public static class IOExtension
    {
        /// <summary>
        /// 缓冲区不够时每次增加的长度
        /// </summary>
        private const int BUFFER_EXTEND_SIZE = 4096;

        /// <summary>
        /// 把数据流剩余的全部数据读入缓冲区，缓冲区不够时换成更大的
        /// </summary>
        /// <param name="stream">数据流</param>
        /// <param name="buffer">缓冲区，可能被换成更大的数组</param>
        /// <returns>读入的字节数；缓冲区在这之后的部分不属于本次数据</returns>
        public static int ToBuffer(this Stream stream, ref byte[] buffer)
        {
            int readAmount = 0;
            int amount;
            do
            {
                if (readAmount == buffer.Length)
                {
                    byte[] temp = new byte[buffer.Length + BUFFER_EXTEND_SIZE];
                    Array.Copy(buffer, temp, buffer.Length);
                    buffer = temp;
                }
                amount = stream.Read(buffer, readAmount, buffer.Length - readAmount);
                readAmount += amount;
            } while (amount != 0);
            return readAmount;
        }

        /// <summary>
        /// 删除文件夹及其中的全部文件和文件夹。路径按代码的写法以“\”分隔；文件名相对于
        /// 查找模式所在的文件夹，在把“\”当作普通字符的系统上就是存储根下带前缀的名字
        /// </summary>
        /// <param name="store">独立存储</param>
        /// <param name="path">文件夹</param>
        public static void DeleteFolders(this IsolatedStorageFile store, string path)
        {
            string pattern = path + "\\*";
            string directory = Path.GetDirectoryName(pattern);
            foreach (string file in store.GetFileNames(pattern))
            {
                store.DeleteFile(Path.Combine(directory, file));
            }
            foreach (string folder in store.GetDirectoryNames(pattern))
            {
                // 子文件夹可能已随前一个文件夹删除
                if (store.DirectoryExists(Path.Combine(directory, folder)))
                {
                    store.DeleteFolders(Path.Combine(directory, folder));
                }
            }
            store.DeleteDirectory(path);
        }
    }
}
