namespace Elnodor.WindowsPhone
{
    /// <summary>
    /// 动作（启动、停止）的发起方
    /// </summary>
    public enum ActSource
    {
        /// <summary>
        /// 定位设备自身（如无法取得数据、被系统拒绝）
        /// </summary>
        FromGPS,

        /// <summary>
        /// 用户操作
        /// </summary>
        User,

        /// <summary>
        /// 系统（应用程序被激活、挂起）
        /// </summary>
        System,
    }
}
