namespace Elnodor.WindowsPhone.Component.Bubbles
{
    /// <summary>
    /// 气泡的状态：准备好、弹出中、已弹出、收起中、已收起
    /// </summary>
    public enum BubbleStatus
    {
        /// <summary>
        /// 已准备，尚未弹出
        /// </summary>
        Ready,

        /// <summary>
        /// 弹出中
        /// </summary>
        GoingShow,

        /// <summary>
        /// 已弹出，可以点击
        /// </summary>
        Shown,

        /// <summary>
        /// 收起中
        /// </summary>
        GoingHide,

        /// <summary>
        /// 已收起，不再显示
        /// </summary>
        Showed,
    }
}
