using System;

namespace Elnodor.WindowsPhone.Component
{
    /// <summary>
    /// A component asks for the map to show a geo box (zoomed to it, and centred on it when Locate
    /// is set) or to be centred on a point.
    /// </summary>
    public class LocateAndZoomEventArgs : EventArgs
    {
        private readonly bool m_hasCenter;

        public LocateAndZoomEventArgs(int minLong, int minLat, int maxLong, int maxLat, bool locate)
        {
            MinLong = minLong;
            MinLat = minLat;
            MaxLong = maxLong;
            MaxLat = maxLat;
            Locate = locate;
        }

        public LocateAndZoomEventArgs(double centerLong, double centerLat)
        {
            CenterLong = centerLong;
            CenterLat = centerLat;
            Locate = true;
            m_hasCenter = true;
        }

        public int MinLong { get; private set; }

        public int MinLat { get; private set; }

        public int MaxLong { get; private set; }

        public int MaxLat { get; private set; }

        public bool Locate { get; private set; }

        public double CenterLong { get; private set; }

        public double CenterLat { get; private set; }

        public bool HasSetCenter()
        {
            return m_hasCenter;
        }
    }
}
