using System;

namespace Elnodor.WindowsPhone.Component
{
    /// <summary>
    /// A geo coordinate a component reports.
    /// </summary>
    public class GeoCoordinateEventArgs<T> : EventArgs
    {
        public GeoCoordinateEventArgs(T coordinate)
        {
            Coordinate = coordinate;
        }

        public T Coordinate { get; private set; }
    }
}
