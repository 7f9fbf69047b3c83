namespace Elnodor.WindowsPhone
{
    /// <summary>
    /// The map view's block grid: eight levels, level 0 the finest, each four times wider than the
    /// one before. Blocks are 3:2 (longitude to latitude) in geo units and hold regular
    /// coordinates 0 to 255 on both axes, so a block is 255 by 255 * 0.8673 once drawn.
    /// </summary>
    public static class TeleRule
    {
        private const int LEVEL_COUNT = 8;

        /// <summary>
        /// Regular coordinates run from 0 to 255, so a block is 255 steps wide.
        /// </summary>
        private const int UNIT_COUNT = 255;

        public static readonly LevelInfo[] Levels;

        static TeleRule()
        {
            Levels = new LevelInfo[LEVEL_COUNT];

            // Level 0 is 1/256 degree by 1/384 degree; at MapScale 25 a block is about 1330
            // pixels wide and at 100 about 330.
            int longBlockWidth = 36000;
            int latBlockWidth = 24000;
            int minMapScale = 25;
            for (int i = 0; i < LEVEL_COUNT; i++)
            {
                Levels[i].LongBlockWidth = longBlockWidth;
                Levels[i].LatBlockWidth = latBlockWidth;
                Levels[i].LongUnit = longBlockWidth / (double)UNIT_COUNT;
                Levels[i].LatUnit = latBlockWidth / (double)UNIT_COUNT;
                Levels[i].MinMapScale = minMapScale;
                Levels[i].MaxMapScale = minMapScale * 4;

                longBlockWidth *= 4;
                latBlockWidth *= 4;
                minMapScale *= 4;
            }
        }
    }
}
