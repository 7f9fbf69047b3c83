/*
 * A key-value pair whose value is a string, stored as given, null included, and read-only
 * afterwards.
 */
namespace Elnodor.WindowsPhone.Text.JS
{
    /// <summary>
    /// 值为字符串的键值对
    /// </summary>
    public class TextValue : KeyValue
    {
        /// <summary>
        /// 值
        /// </summary>
        public string Value { get; private set; }

        public TextValue(string key, string value)
            : base(key)
        {
            Value = value;
        }
    }
}
