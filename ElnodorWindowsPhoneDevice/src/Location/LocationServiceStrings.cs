namespace Elnodor.WindowsPhone.Device.Location
{
    /// <summary>
    /// 定位提供程序的文字资源
    /// </summary>
    public static class LocationServiceStrings
    {
        /// <summary>
        /// 定位服务已经被禁用标题
        /// </summary>
        /// <remarks>
        /// 位置服务已被关闭
        /// </remarks>
        public static string DisableTitle = "位置服务已关闭";

        /// <summary>
        /// 定位服务已经被禁用消息正文
        /// </summary>
        public static string DisableMessage = "您的位置服务已关闭。要开启该服务，请在手机设置中打开位置设置。";
    }
}
