using System;
using System.Collections.Generic;

namespace Elnodor.WindowsPhone.Collections
{
    /// <summary>
    /// A list kept in ascending order.
    /// </summary>
    public class SortedList<T> where T : IComparable<T>
    {
        private readonly List<T> m_items = new List<T>();

        public int Count
        {
            get { return m_items.Count; }
        }

        public T this[int index]
        {
            get { return m_items[index]; }
        }

        /// <summary>
        /// Inserts the item in order unless an equal one is already there.
        /// </summary>
        public void DistinctAdd(T item)
        {
            int index = m_items.BinarySearch(item);
            if (index < 0)
            {
                m_items.Insert(~index, item);
            }
        }
    }
}
