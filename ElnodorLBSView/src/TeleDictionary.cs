/*
 * Maps TeleLayerType keys to values through a fixed array with one slot per index that ToHashIndex
 * yields, so lookups, adds and removes are single array accesses with no probing. Empty slots hold
 * a sentinel pair whose key is INVALID, and m_count tracks the occupied slots. m_level is a
 * version number that Add, Remove and Clear bump so the struct enumerator can detect changes.
 * Keys, Values and CopyTo each scan the array in slot order and return fresh arrays rather than
 * live views. Add treats an already occupied slot as a duplicate key.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace Elnodor.LBS.View
{
    /// <summary>
    /// 用于代替Dictionary的快速字典
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class TeleDictionary<T> : IDictionary<TeleLayerType, T>
    {
        /// <summary>
        /// 结构哈希表的Index
        /// </summary>
        private readonly KeyValuePair<TeleLayerType, T>[] m_items = new KeyValuePair<TeleLayerType, T>[ViewExtension.TeleLayerTypeCount];
        /// <summary>
        /// Sentinel that marks an empty slot; a real key must never equal it, or its entry would
        /// look empty.
        /// </summary>
        const TeleLayerType INVALID = (TeleLayerType)31415926;
        private static readonly KeyValuePair<TeleLayerType, T> s_invliadItem = new KeyValuePair<TeleLayerType, T>(INVALID, default(T));
        /// <summary>
        /// m_count must equal the number of slots whose key is not INVALID, because Keys, Values
        /// and CopyTo size their arrays from it.
        /// </summary>
        private int m_count;
        private int m_level;
        /// <summary>
        /// 构造一个TeleDictionary
        /// </summary>
        public TeleDictionary()
        {
            ResetItems();
        }
        struct _Enumerator : IEnumerator<KeyValuePair<TeleLayerType, T>>
        {
            readonly TeleDictionary<T> m_host;
            int m_level;
            int m_index;
            public _Enumerator(TeleDictionary<T> host)
            {
                m_host = host;
                // Snapshot of the version, which MoveNext compares to detect modification.
                m_level = host.m_level;
                m_index = -1;
            }

            public KeyValuePair<TeleLayerType, T> Current
            {
                get
                {
                    if (m_index < m_host.m_items.Length)
                    {
                        return m_host.m_items[m_index];
                    }
                    // Returned once the enumerator has run past the end or been disposed, because
                    // both park m_index at the array length.
                    return default(KeyValuePair<TeleLayerType, T>);
                }
            }

            public void Dispose()
            {
                m_index = m_host.m_items.Length;
            }

            object System.Collections.IEnumerator.Current
            {
                get { return Current; }
            }

            public bool MoveNext()
            {
                if (m_level != m_host.m_level)
                {
                    // Any Add, Remove or Clear since the snapshot makes further enumeration fail.
                    throw new InvalidOperationException("集合已修改");
                }

                // Scans forward from the slot after the current one, skipping sentinel slots.
                for (int i = m_index + 1; i < m_host.m_items.Length; i++)
                {
                    KeyValuePair<TeleLayerType, T> item = m_host.m_items[i];
                    if (item.Key != INVALID)
                    {
                        m_index = i;
                        return true;
                    }
                }
                // Parks at the end so further MoveNext calls also return false.
                m_index = m_host.m_items.Length;
                return false;
            }

            public void Reset()
            {
                m_index = -1;
                // Reset takes a new snapshot of the version, so the enumerator can be reused after
                // the dictionary changes.
                m_level = m_host.m_level;
            }
        }
        private void ResetItems()
        {
            for (int i = 0; i < m_items.Length; i++)
            {
                m_items[i] = s_invliadItem;
            }
            // Bumping the version here invalidates enumerators on Clear as well as in the
            // constructor.
            m_level++;
            m_count = 0;
        }

        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void Add(TeleLayerType key, T value)
        {
            int index = key.ToHashIndex();
            if (m_items[index].Key != INVALID)
            {
                // An occupied slot counts as a duplicate, whatever key already sits there.
                throw new ArgumentException("相同键被添加");
            }
            m_items[index] = new KeyValuePair<TeleLayerType, T>(key, value);
            m_level++;
            m_count++;
        }
        /// <summary>
        /// 是否包含键
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool ContainsKey(TeleLayerType key)
        {
            int index = key.ToHashIndex();
            // Presence depends on the slot alone; the stored key is not compared with the
            // argument.
            return m_items[index].Key != INVALID;
        }
        /// <summary>
        /// 键集合
        /// </summary>
        public ICollection<TeleLayerType> Keys
        {
            get
            {
                // Sized from m_count, then filled from occupied slots in slot order.
                TeleLayerType[] results = new TeleLayerType[m_count];
                int index = 0;
                for (int i = 0; i < m_items.Length; i++)
                {
                    var item = m_items[i];
                    if (item.Key != INVALID)
                    {
                        results[index++] = item.Key;
                    }
                }
                return results;
            }
        }
        /// <summary>
        /// 移除
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool Remove(TeleLayerType key)
        {
            int index = key.ToHashIndex();
            if (m_items[index].Key != INVALID)
            {
                // Writing the sentinel back empties the slot; when the slot is already empty,
                // nothing changes and false is returned.
                m_items[index] = s_invliadItem;
                m_level++;
                m_count--;
                return true;
            }
            return false;
        }
        /// <summary>
        /// 尝试看获取值
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool TryGetValue(TeleLayerType key, out T value)
        {
            int index = key.ToHashIndex();
            var item = m_items[index];
            if (item.Key != INVALID)
            {
                value = item.Value;
                return true;
            }
            // On a miss, value is default(T), for example null for reference types or 0 for int.
            value = default(T);
            return false;
        }
        /// <summary>
        /// 值集合
        /// </summary>
        public ICollection<T> Values
        {
            get
            {
                T[] results = new T[m_count];
                int index = 0;
                for (int i = 0; i < m_items.Length; i++)
                {
                    var item = m_items[i];

                    if (item.Key != INVALID)
                    {
                        results[index++] = item.Value;
                    }
                }
                return results;
            }
        }
        /// <summary>
        /// 获取 设定值
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public T this[TeleLayerType key]
        {
            get
            {
                int index = key.ToHashIndex();
                var item = m_items[index];
                if (item.Key != INVALID)
                {
                    return item.Value;
                }
                // Unlike TryGetValue, a missing key throws ArgumentException here.
                throw new ArgumentException("给定的键为找到");
            }
            set
            {
                int index = key.ToHashIndex();
                // Only filling an empty slot raises m_count; overwriting an occupied one keeps the
                // count.
                if (m_items[index].Key == INVALID)
                {
                    m_count++;
                }
                m_items[index] = new KeyValuePair<TeleLayerType, T>(key, value);
            }
        }
        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="item"></param>
        public void Add(KeyValuePair<TeleLayerType, T> item)
        {
            int index = item.Key.ToHashIndex();
            if (m_items[index].Key != INVALID)
            {
                throw new ArgumentException("相同键被添加");
            }
            m_items[index] = item;
            m_level++;
            m_count++;
        }
        /// <summary>
        /// 清除
        /// </summary>
        public void Clear()
        {
            ResetItems();
        }
        /// <summary>
        /// 是否包含
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public bool Contains(KeyValuePair<TeleLayerType, T> item)
        {
            // Only the key's slot is checked; the value in item is not compared.
            int index = item.Key.ToHashIndex();
            if (m_items[index].Key != INVALID)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 复制
        /// </summary>
        /// <param name="array"></param>
        /// <param name="arrayIndex"></param>
        public void CopyTo(KeyValuePair<TeleLayerType, T>[] array, int arrayIndex)
        {
            // Entries are gathered into a temporary array first, so array must have room for
            // m_count entries from arrayIndex on, or Array.CopyTo throws.
            KeyValuePair<TeleLayerType, T>[] results = new KeyValuePair<TeleLayerType, T>[m_count];
            int index = 0;
            for (int i = 0; i < m_items.Length; i++)
            {
                var item = m_items[i];
                if (item.Key != INVALID)
                {
                    results[index++] = item;
                }
            }

            results.CopyTo(array, arrayIndex);
        }
        /// <summary>
        /// 字典大小
        /// </summary>
        public int Count
        {
            get { return m_count; }
        }
        /// <summary>
        /// 是否只读
        /// </summary>
        public bool IsReadOnly
        {
            get { return false; }
        }
        /// <summary>
        /// 移除
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public bool Remove(KeyValuePair<TeleLayerType, T> item)
        {
            // Removes by key alone, whatever value item carries.
            int index = item.Key.ToHashIndex();
            if (m_items[index].Key != INVALID)
            {
                m_items[index] = s_invliadItem;
                m_level++;
                m_count--;
                return true;
            }
            return false;
        }
        /// <summary>
        /// 获取枚举器
        /// </summary>
        /// <returns></returns>
        public IEnumerator<KeyValuePair<TeleLayerType, T>> GetEnumerator()
        {
            // Each call returns a new enumerator, boxed as the interface and positioned before the
            // first slot.
            return new _Enumerator(this);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return new _Enumerator(this);
        }
    }
}
