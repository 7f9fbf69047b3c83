using System;

namespace Elnodor.WindowsPhone.Component
{
    /// <summary>
    /// A map angle in radians: yaw turns the map clockwise (Screen.RollAngle), pitch tilts it.
    /// </summary>
    public class AngleEventArgs : EventArgs
    {
        public AngleEventArgs(double yaw, double pitch)
        {
            Yaw = yaw;
            Pitch = pitch;
        }

        public double Yaw { get; private set; }

        public double Pitch { get; private set; }
    }
}
