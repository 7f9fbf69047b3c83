namespace Elnodor.WindowsPhone
{
    /// <summary>
    /// 表现模式：设置页面的二维、三维，默认的在线直接显示；屏幕的游戏、界面模式。
    /// </summary>
    public enum PresentationMode
    {
        /// <summary>
        /// Underscores are used because an identifier cannot start with a digit.
        /// </summary>
        _2D,
        _3D,
        OnlineDirect,
        Game,
        UI,
    }
}
