// Stand-in for the phone SDK's Microsoft.Phone.Info.DeviceStatus, for this project's phone host: the
// device is the machine the host runs on.
using System;

namespace Microsoft.Phone.Info
{
    public static class DeviceStatus
    {
        public static string DeviceName
        {
            get { return Environment.MachineName; }
        }
    }
}
