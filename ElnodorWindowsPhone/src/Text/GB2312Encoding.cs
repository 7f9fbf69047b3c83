/*
 * Decodes GB2312 text into a table from character index to character, and folds full-width
 * characters to their half-width forms. The static constructor registers the code-page provider
 * before asking for the encoding, because GetEncoding only finds GB2312 once that provider is
 * registered.
 */
using System.Collections.Generic;
using System.Text;

namespace Elnodor.WindowsPhone.Text
{
    /// <summary>
    /// GB2312文字的处理
    /// </summary>
    public static class GB2312Encoding
    {
        /// <summary>
        /// GB2312编码
        /// </summary>
        private static readonly Encoding s_gb2312;

        static GB2312Encoding()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            s_gb2312 = Encoding.GetEncoding("gb2312");
        }

        /// <summary>
        /// 把一段GB2312文字解码成“文字序号 → 文字”的字典，序号从0开始
        /// </summary>
        /// <param name="buffer">数据</param>
        /// <param name="offset">文字的起始位置</param>
        /// <param name="count">文字的字节数</param>
        /// <returns>文字字典</returns>
        public static Dictionary<short, char> GetDictionary(byte[] buffer, int offset, int count)
        {
            string text = s_gb2312.GetString(buffer, offset, count);
            // Keys are positions in the decoded string, not byte offsets: a two-byte character
            // takes one index.
            Dictionary<short, char> dictionary = new Dictionary<short, char>(text.Length);
            for (int i = 0; i < text.Length; i++)
            {
                dictionary.Add((short)i, text[i]);
            }
            return dictionary;
        }

        /// <summary>
        /// 全角字符转半角字符，其他字符不变
        /// </summary>
        /// <param name="ch">字符</param>
        /// <returns>半角字符</returns>
        public static char SBCToDBCConverter(char ch)
        {
            // The ideographic space U+3000 lies outside the full-width block below, so it is
            // mapped to an ASCII space on its own.
            if (ch == '\u3000')
            {
                return ' ';
            }
            if (ch >= '\uFF01' && ch <= '\uFF5E')
            {
                // U+FF01 to U+FF5E map one to one onto ASCII 0x21 to 0x7E; for example, full-width
                // A (U+FF21) minus 0xFEE0 gives 0x41, 'A'.
                return (char)(ch - 0xFEE0);
            }
            return ch;
        }
    }
}
