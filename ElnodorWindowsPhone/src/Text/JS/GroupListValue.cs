/*
 * Pairs a key with a list of objects. JS.ParseKeyValue builds one when a value starts with '['.
 */
using System.Collections.Generic;

namespace Elnodor.WindowsPhone.Text.JS
{
    /// <summary>
    /// 值为对象数组的键值对
    /// </summary>
    public class GroupListValue : KeyValue
    {
        /// <summary>
        /// 值
        /// </summary>
        public List<KeyValueGroup> Value { get; private set; }

        public GroupListValue(string key, List<KeyValueGroup> value)
            : base(key)
        {
            Value = value;
        }
    }
}
