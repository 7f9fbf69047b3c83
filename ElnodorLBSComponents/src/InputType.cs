namespace Elnodor.LBS.Components
{
    /// <summary>
    /// Stored as a byte. Values follow declaration order from zero, so reordering changes them.
    /// </summary>
    public enum InputType : byte
    {
        /// <summary>
        /// 名称检索
        /// </summary>
        名称检索,

        /// <summary>
        /// 周边检索
        /// </summary>
        周边检索,

        /// <summary>
        /// 公交路线
        /// </summary>
        公交路线,

        /// <summary>
        /// 公交站
        /// </summary>
        公交站点,

    }
}
