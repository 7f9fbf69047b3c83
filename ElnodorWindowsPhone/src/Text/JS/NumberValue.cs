/*
 * A key-value pair whose value is a double, given once to the constructor and read-only
 * afterwards.
 */
namespace Elnodor.WindowsPhone.Text.JS
{
    /// <summary>
    /// 值为数字的键值对
    /// </summary>
    public class NumberValue : KeyValue
    {
        /// <summary>
        /// 值
        /// </summary>
        public double Value { get; private set; }

        public NumberValue(string key, double value)
            : base(key)
        {
            Value = value;
        }
    }
}
