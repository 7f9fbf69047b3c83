/*
 * Wraps a caller's ICollection<T> with a total item count and paging arguments, passing every
 * collection member straight to the wrapped collection. TotalCount is set once in the constructor
 * and Add, Remove or Clear never change it. So Count (items held) and TotalCount can differ.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Elnodor.LBS
{
    /// <summary>
    /// 分页数据集合。
    /// </summary>
    /// <typeparam name="T">数据类型。</typeparam>
    public class PagingCollection<T>: ICollection<T>
    {
        /// <summary>
        /// This holds the caller's own collection, not a copy, so changes through either reference
        /// show in both.
        /// </summary>
        private ICollection<T> m_innerCollection;

        /// <summary>
        /// 数据总条数。
        /// </summary>
        public int TotalCount { get; private set; }

        /// <summary>
        /// 分页信息。
        /// </summary>
        public PagingArgs PagingArgs { get; private set; }

        public PagingCollection(ICollection<T> collection, int totalCount, PagingArgs pagingArgs)
        {
            if (collection == null)
            {
                // Only the collection is checked; totalCount and pagingArgs are stored without
                // validation.
                throw new ArgumentNullException("innerCollection");
            }
            m_innerCollection = collection;
            TotalCount = totalCount;
            this.PagingArgs = pagingArgs;
        }

        public void Add(T item)
        {
            m_innerCollection.Add(item);
        }

        public void Clear()
        {
            m_innerCollection.Clear();
        }

        public bool Contains(T item)
        {
            return m_innerCollection.Contains(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            m_innerCollection.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return m_innerCollection.Count; }
        }

        public bool IsReadOnly
        {
            // This reports the wrapped collection's flag. With an array wrapped, Add, Remove and
            // Clear throw from the inner collection.
            get { return m_innerCollection.IsReadOnly; }
        }

        public bool Remove(T item)
        {
            return m_innerCollection.Remove(item);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return m_innerCollection.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return m_innerCollection.GetEnumerator();
        }
    }
}
