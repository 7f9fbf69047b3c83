namespace Elnodor.WindowsPhone
{
    /// <summary>
    /// The cache-file grid over TeleRule's blocks: at every level one unit file holds 8 by 8
    /// blocks. The other fields are TeleRule's.
    /// </summary>
    public static class UnitRule
    {
        private const int BLOCK_COUNT = 8;

        public static readonly LevelInfo[] Levels;

        static UnitRule()
        {
            Levels = new LevelInfo[TeleRule.Levels.Length];
            for (int i = 0; i < Levels.Length; i++)
            {
                Levels[i] = TeleRule.Levels[i];
                Levels[i].XBlockCount = BLOCK_COUNT;
                Levels[i].YBlockCount = BLOCK_COUNT;
                Levels[i].TotalBlockCount = BLOCK_COUNT * BLOCK_COUNT;
            }
        }
    }
}
