using System.Collections;
using System.Collections.Generic;

namespace Elnodor.WindowsPhone
{
    /// <summary>
    /// Values keyed by layer number, enumerated in ascending layer order.
    /// </summary>
    public class LayerDictionary<T> : IEnumerable<KeyValuePair<int, T>>
    {
        /// <summary>
        /// A shared dictionary that stays empty; nothing may be added to it.
        /// </summary>
        public static readonly LayerDictionary<T> Empty = new LayerDictionary<T>();

        private readonly SortedDictionary<int, T> m_items = new SortedDictionary<int, T>();

        public int Count
        {
            get { return m_items.Count; }
        }

        public IEnumerable<int> Keys
        {
            get { return m_items.Keys; }
        }

        public T this[int layerNumber]
        {
            get { return m_items[layerNumber]; }
        }

        public void Add(int layerNumber, T value)
        {
            m_items.Add(layerNumber, value);
        }

        /// <summary>
        /// Leaves value as it was when the layer is absent.
        /// </summary>
        public bool TryGetValue(int layerNumber, ref T value)
        {
            T found;
            if (!m_items.TryGetValue(layerNumber, out found))
            {
                return false;
            }
            value = found;
            return true;
        }

        public IEnumerator<KeyValuePair<int, T>> GetEnumerator()
        {
            return m_items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
