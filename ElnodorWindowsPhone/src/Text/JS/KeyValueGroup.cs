using System.Collections.Generic;

namespace Elnodor.WindowsPhone.Text.JS
{
    /// <summary>
    /// 一个JS对象：按出现顺序排列的键值对
    /// </summary>
    public class KeyValueGroup : List<KeyValue>
    {
    }
}
