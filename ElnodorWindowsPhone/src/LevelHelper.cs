using System;

namespace Elnodor.WindowsPhone
{
    /// <summary>
    /// Conversions between geo coordinates (1/2560 arc-second), blocks of a level and the regular
    /// coordinates inside a block, counted in the level's units from the block's lower-left corner.
    /// </summary>
    public static class LevelHelper
    {
        /// <summary>
        /// The lower-left corner of block (x, y).
        /// </summary>
        public static void LocateBlock(int x, int y, LevelInfo info, ref int lbLong, ref int lbLat)
        {
            lbLong = x * info.LongBlockWidth;
            lbLat = y * info.LatBlockWidth;
        }

        /// <summary>
        /// Hands the lower-left corner of block (x, y) to located.
        /// </summary>
        public static void LocateBlock(int x, int y, LevelInfo info, Action<double, double> located)
        {
            located((double)x * info.LongBlockWidth, (double)y * info.LatBlockWidth);
        }

        /// <summary>
        /// Hands the geo coordinate of regular position (unitX, unitY) in block (blockX, blockY) to
        /// located, rounded to whole geo units.
        /// </summary>
        public static void LocateUnitPos(int blockX, int blockY, LevelInfo info, float unitX, float unitY, Action<int, int> located)
        {
            located((int)Math.Round((double)blockX * info.LongBlockWidth + unitX * info.LongUnit),
                (int)Math.Round((double)blockY * info.LatBlockWidth + unitY * info.LatUnit));
        }

        /// <summary>
        /// The block of the given level holding the geo coordinate.
        /// </summary>
        public static BlockId CalculateBlockId(double longitude, double latitude, LevelInfo info, int level)
        {
            return new BlockId((byte)level,
                (int)Math.Floor(longitude / info.LongBlockWidth),
                (int)Math.Floor(latitude / info.LatBlockWidth));
        }

        /// <summary>
        /// The block holding the geo coordinate, with the coordinate's regular position in it.
        /// </summary>
        public static BlockId GeoCoordinateToRegularCoordinate(double longitude, double latitude, ref float x, ref float y, LevelInfo info, int level)
        {
            BlockId blockId = CalculateBlockId(longitude, latitude, info, level);
            GeoCoordinateToRegularCoordinate(longitude, latitude, info, blockId.X, blockId.Y, ref x, ref y);
            return blockId;
        }

        /// <summary>
        /// The regular position of the geo coordinate relative to block (blockX, blockY); it lies
        /// outside 0 to 255 when the coordinate is outside that block.
        /// </summary>
        public static void GeoCoordinateToRegularCoordinate(double longitude, double latitude, LevelInfo info, int blockX, int blockY, ref float x, ref float y)
        {
            x = (float)((longitude - (double)blockX * info.LongBlockWidth) / info.LongUnit);
            y = (float)((latitude - (double)blockY * info.LatBlockWidth) / info.LatUnit);
        }

        /// <summary>
        /// Whether regular position (x, y) of the block whose lower-left corner is (lbLong, lbLat)
        /// lies in the geo rectangle spanned by the two given corners.
        /// </summary>
        public static bool JudgeInRange(double lbLong, double lbLat, double x, double y, LevelInfo info,
            double long1, double lat1, double long2, double lat2)
        {
            double longitude = lbLong + x * info.LongUnit;
            double latitude = lbLat + y * info.LatUnit;
            return longitude >= Math.Min(long1, long2) && longitude <= Math.Max(long1, long2)
                && latitude >= Math.Min(lat1, lat2) && latitude <= Math.Max(lat1, lat2);
        }
    }
}
