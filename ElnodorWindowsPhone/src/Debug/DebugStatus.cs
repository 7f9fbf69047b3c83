namespace Elnodor.WindowsPhone.Debug
{
    /// <summary>
    /// 调试状态：调试页面可以改的开关。
    /// </summary>
    public static class DebugStatus
    {
        /// <summary>
        /// 是否按模拟器运行（调试页面手动设置）。
        /// </summary>
        public static bool IsSimulator { get; set; }
    }
}
