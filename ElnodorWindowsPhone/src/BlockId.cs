using System;

namespace Elnodor.WindowsPhone
{
    /// <summary>
    /// One block of a level grid: X counts LongBlockWidth steps east of longitude 0, Y counts
    /// LatBlockWidth steps north of latitude 0. Ordered by level, then Y, then X.
    /// </summary>
    public struct BlockId : IEquatable<BlockId>, IComparable<BlockId>
    {
        private readonly byte m_level;
        private readonly int m_x;
        private readonly int m_y;

        public BlockId(byte level, int x, int y)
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

        /// <summary>
        /// True for a block of one of TeleRule's levels that lies east of longitude 0 and north of
        /// latitude 0.
        /// </summary>
        public bool IsValid
        {
            get { return m_level < TeleRule.Levels.Length && m_x >= 0 && m_y >= 0; }
        }

        /// <summary>
        /// The unit file holding this block.
        /// </summary>
        public UnitId ToUnitId()
        {
            LevelInfo unitLevel = UnitRule.Levels[m_level];
            return new UnitId(m_level, m_x / unitLevel.XBlockCount, m_y / unitLevel.YBlockCount);
        }

        public int CompareTo(BlockId other)
        {
            if (m_level != other.m_level)
            {
                return m_level.CompareTo(other.m_level);
            }
            if (m_y != other.m_y)
            {
                return m_y.CompareTo(other.m_y);
            }
            return m_x.CompareTo(other.m_x);
        }

        public bool Equals(BlockId other)
        {
            return m_level == other.m_level && m_x == other.m_x && m_y == other.m_y;
        }

        public override bool Equals(object obj)
        {
            return obj is BlockId && Equals((BlockId)obj);
        }

        public override int GetHashCode()
        {
            return (m_level << 26) ^ (m_y << 13) ^ m_x;
        }

        public override string ToString()
        {
            return string.Format("{0}.{1}.{2}", m_level, m_x, m_y);
        }
    }
}
