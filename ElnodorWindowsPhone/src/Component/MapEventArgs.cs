using System;

namespace Elnodor.WindowsPhone.Component
{
    /// <summary>
    /// A map centre (geo units) and scale an animation has reached.
    /// </summary>
    public class MapEventArgs : EventArgs
    {
        public MapEventArgs(DVector2 location, double scale)
        {
            Location = location;
            Scale = scale;
        }

        public DVector2 Location { get; private set; }

        public double Scale { get; private set; }
    }
}
