/*
 * Wraps an existing collection and adds paging metadata. Every ICollection member forwards
 * directly to the wrapped collection, so Count reports the items actually held. TotalCount,
 * PageStart and PageCount are only the values the caller supplied.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

namespace Elnodor.LBS
{
    public class PagedCollection<T> : ICollection<T>
    {
        ICollection<T> m_innerCollection;

        public int TotalCount { get; private set; }
        public int PageStart { get; private set; }
        public int PageCount { get; private set; }

        public PagedCollection(ICollection<T> collection, int totalCount, int pageStart, int pageCount)
        {
            // Null is rejected here because every member dereferences the wrapped collection
            // without a further check.
            if (collection == null)
            {
                throw new System.ArgumentNullException("innerCollection");
            }
            // TotalCount is capped at 96: 150 becomes 96, while 40 stays 40. pageStart and
            // pageCount are stored unchecked, so negative values pass through.
            if (totalCount > 96)
            {
                totalCount = 96;
            }
            m_innerCollection = collection;
            this.TotalCount = totalCount;
            this.PageStart = pageStart;
            this.PageCount = pageCount;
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

        IEnumerator IEnumerable.GetEnumerator()
        {
            return m_innerCollection.GetEnumerator();
        }
    }
}
