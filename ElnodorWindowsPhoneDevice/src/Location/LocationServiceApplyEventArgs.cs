using System;

namespace Elnodor.WindowsPhone.Device.Location
{
    /// <summary>
    /// 定位服务启动事件参数
    /// </summary>
    public class LocationServiceApplyEventArgs :
        EventArgs
    {
        /// <summary>
        /// 指示是否开启定位功能
        /// </summary>
        public bool Apply { get; set; }
    }
}
