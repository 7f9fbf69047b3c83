// Stand-in for the phone SDK's Microsoft.Devices.Sensors.CompassReading, for this project's phone
// host: one heading the host fed to the compass.
using System;

namespace Microsoft.Devices.Sensors
{
    public struct CompassReading
    {
        public double TrueHeading { get; set; }
        public DateTimeOffset Timestamp { get; set; }
    }
}
