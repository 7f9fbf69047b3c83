// Stand-in for the phone SDK's Microsoft.Devices.Sensors.CalibrationEventArgs, for this project's
// phone host: raised when the compass asks to be calibrated.
using System;

namespace Microsoft.Devices.Sensors
{
    public class CalibrationEventArgs : EventArgs
    {
    }
}
