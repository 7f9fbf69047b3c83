namespace Rendarix.View.Common
{
    /// <summary>
    /// 屏幕静态参数
    /// </summary>
    public static class ScreenSetting
    {
        /// <summary>进入的第一个页面</summary>
        public const string FIRST_SCREEN = "home";
   }
}
