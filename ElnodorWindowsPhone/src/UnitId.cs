/*
 * An immutable key made of a level and a grid position, with value equality, so it can key
 * dictionaries and sets; ToString names it as level.x.y.
 */
using System;

namespace Elnodor.WindowsPhone
{
    /// <summary>
    /// One unit of UnitRule's grid, the group of blocks kept in one cache file.
    /// </summary>
    public struct UnitId : IEquatable<UnitId>
    {
        private readonly byte m_level;
        private readonly int m_x;
        private readonly int m_y;

        public UnitId(byte level, int x, int y)
        {
            m_level = level;
            m_x = x;
            m_y = y;
        }

        public byte Level
        {
            get { return m_level; }
        }

        public int X
        {
            get { return m_x; }
        }

        public int Y
        {
            get { return m_y; }
        }

        public bool Equals(UnitId other)
        {
            return m_level == other.m_level && m_x == other.m_x && m_y == other.m_y;
        }

        public override bool Equals(object obj)
        {
            return obj is UnitId && Equals((UnitId)obj);
        }

        /// <summary>
        /// Shifts level into the high bits and y into the middle before XOR with x, e.g. level 2, x
        /// 5, y 3 gives 134217728 ^ 24576 ^ 5 = 134242309; coordinates wider than 13 bits overlap,
        /// so different ids can share a hash, which Equals still separates.
        /// </summary>
        public override int GetHashCode()
        {
            return (m_level << 26) ^ (m_y << 13) ^ m_x;
        }

        /// <summary>
        /// For example level 3, x 10, y 7 gives "3.10.7".
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}.{1}.{2}", m_level, m_x, m_y);
        }
    }
}
