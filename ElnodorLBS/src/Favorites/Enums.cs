using System;

namespace Elnodor.LBS.Favorites
{
    /// <summary>
    /// 收藏夹中项目类型。
    /// </summary>
    public enum FavoriteType
    {
        /// <summary>
        /// 家。
        /// </summary>
        Home = 0,
        /// <summary>
        /// 餐饮。
        /// </summary>
        Foods = 1,
        /// <summary>
        /// 娱乐。
        /// </summary>
        Game = 2,
        /// <summary>
        /// 朋友。
        /// </summary>
        Friend = 3,
        /// <summary>
        /// 电子眼。
        /// </summary>
        TeleEye = 4,
        /// <summary>
        /// 其他。
        /// </summary>
        Other = 5
    }

    /// <summary>
    /// 收藏夹分组类型。
    /// </summary>
    [Flags]
    public enum GroupType
    {
        /// <summary>
        /// 默认收藏夹。
        /// </summary>
        Default = 1,
        /// <summary>
        /// 个人必去。
        /// </summary>
        Must = 2,
        /// <summary>
        /// 个人常去。
        /// </summary>
        Normal = 4,

        /// <summary>
        /// 接收默认收藏夹。
        /// </summary>
        Default_Must = 3
    }
}
