/*
 * Exposes the code page 936 (GBK) encoding. It registers the code-page provider first so that
 * GetEncoding can find that code page.
 */
using System.Text;

namespace Elnodor.WindowsPhone.Text
{
    /// <summary>
    /// GBK编码（代码页936）
    /// </summary>
    public static class GBKEncoding
    {
        /// <summary>
        /// GBK编码
        /// </summary>
        public static readonly Encoding GBK;

        static GBKEncoding()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            GBK = Encoding.GetEncoding(936);
        }
    }
}
