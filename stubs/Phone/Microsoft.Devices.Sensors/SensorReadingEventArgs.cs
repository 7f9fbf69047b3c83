// Stand-in for the phone SDK's Microsoft.Devices.Sensors.SensorReadingEventArgs<T>, for this
// project's phone host: carries a new sensor reading.
using System;

namespace Microsoft.Devices.Sensors
{
    public class SensorReadingEventArgs<T> : EventArgs
    {
        public T SensorReading { get; set; }
    }
}
