namespace Rendarix.View.Common
{
    /// <summary>
    /// Fixed prompt texts returned from literals on every get, so no state is shared between
    /// callers.
    /// </summary>
    public static class AppStrings
    {
        #region 详情页面的文字
        /// <summary>
        /// 详情透视页面标题
        /// </summary>
        public static string DetailHeader
        {
            get { return "详情"; }
        }
        /// <summary>
        /// 地址文本
        /// </summary>
        public static string DetailAddressText
        {
            get { return "地址"; }
        }
        /// <summary>
        /// 电话文本
        /// </summary>
        public static string DetailTelephoneText
        {
            get { return "电话"; }
        }
        /// <summary>
        /// 周边透视页面标题
        /// </summary>
        public static string AroundHeader
        {
            get { return "周边"; }
        }
        /// <summary>
        /// 更多详情按钮文本
        /// </summary>
        public static string MoreInfoText
        {
            get { return "更多"; }
        }
        #endregion

        public static string MustUpgrade
        {
            get { return "版本与数据不兼容，请升级后使用。"; }
        }
        public static string ExitAlertMessage
        {
            get { return string.Empty; }
        }
        public static string ExitAlertCaption
        {
            get { return "您是否要退出应用程序."; }
        }

        #region 正常导航的提示
        /// <summary>
        /// 正常导航的提示
        /// </summary>
        public static string ExitNavigation
        {
            get { return "您是否要退出导航"; }
        }
        #endregion

        #region 模拟导航特有的提示
        /// <summary>
        /// 模拟导航特有的提示
        /// </summary>
        public static string ExitSNavigation
        {
            get { return "您是否要退出模拟导航"; }
        }
        #endregion

        #region 重复导航的时候的提示
        /// <summary>
        /// 重复导航的时候的提示
        /// </summary>
        public static string ExitCNavigation
        {
            // The \n breaks the stop-navigation prompt onto two lines.
            get { return "该操作会停止当前导航,\n是否继续?"; }
        }
        #endregion

        #region GPS定位中
        /// <summary>
        /// GPS定位中
        /// </summary>
        public static string GPSFixing
        {
            get { return "GPS定位中,请耐心等待..."; }
        }
        #endregion
    }
}
