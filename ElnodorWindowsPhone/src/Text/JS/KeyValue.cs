/*
 * Abstract base for one key-value pair of a JS object, holding only its key, fixed at
 * construction.
 */
namespace Elnodor.WindowsPhone.Text.JS
{
    /// <summary>
    /// JS对象中的一个键值对
    /// </summary>
    public abstract class KeyValue
    {
        /// <summary>
        /// 键
        /// </summary>
        public string Key { get; private set; }

        /// <summary>
        /// The key is stored as given, with no check for null or empty.
        /// </summary>
        protected KeyValue(string key)
        {
            Key = key;
        }
    }
}
