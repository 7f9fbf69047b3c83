using System.Text;

namespace Elnodor.WindowsPhone.Text
{
    /// <summary>
    /// ASCII编码
    /// </summary>
    public static class ASCIIEncoding
    {
        /// <summary>
        /// ASCII编码
        /// </summary>
        public static readonly Encoding ASCII = Encoding.ASCII;
    }
}
