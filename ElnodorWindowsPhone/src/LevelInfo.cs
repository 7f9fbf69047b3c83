namespace Elnodor.WindowsPhone
{
    /// <summary>
    /// One level of a block grid. Widths are in geo units (1/2560 arc-second); a unit is the geo
    /// length of one regular coordinate step inside a block. The block counts are used by the
    /// unit-file grid, where one unit file holds XBlockCount by YBlockCount blocks.
    /// </summary>
    public struct LevelInfo
    {
        /// <summary>
        /// Longitude width of one block, in geo units.
        /// </summary>
        public int LongBlockWidth;

        /// <summary>
        /// Latitude height of one block, in geo units.
        /// </summary>
        public int LatBlockWidth;

        /// <summary>
        /// Geo units of longitude per regular x step.
        /// </summary>
        public double LongUnit;

        /// <summary>
        /// Geo units of latitude per regular y step.
        /// </summary>
        public double LatUnit;

        /// <summary>
        /// Smallest Screen.MapScale drawn with this level.
        /// </summary>
        public int MinMapScale;

        /// <summary>
        /// Largest Screen.MapScale drawn with this level.
        /// </summary>
        public int MaxMapScale;

        public int XBlockCount;

        public int YBlockCount;

        public int TotalBlockCount;
    }
}
