/*
 * Carries the ActSource that stopped location service and the LocationServiceUseResult reason,
 * both set once in the constructor behind private setters.
 */
using System;

namespace Elnodor.WindowsPhone.Device.Location
{
    /// <summary>
    /// 定位服务停止事件
    /// </summary>
    public class LocationServiceStoppedEventArgs :
        EventArgs
    {
        public ActSource Source { get; private set; }

        public LocationServiceUseResult Reason { get; private set; }

        public LocationServiceStoppedEventArgs( ActSource source, LocationServiceUseResult reason )
        {
            Source = source;
            Reason = reason;
        }
    }
}
