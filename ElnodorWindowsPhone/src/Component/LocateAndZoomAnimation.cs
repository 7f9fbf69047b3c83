using System;

namespace Elnodor.WindowsPhone.Component
{
    /// <summary>
    /// Puts the map on a centre and scale at the next frame, in turn with the other animations
    /// its players run.
    /// </summary>
    public class LocateAndZoomAnimation : AnimationBase
    {
        private DVector2 m_location;
        private double m_scale;

        public event EventHandler<MapEventArgs> LocatedAndZoomed;

        public void LocateAndZoom(double centerLong, double centerLat, double mapScale)
        {
            m_location = new DVector2(centerLong, centerLat);
            m_scale = mapScale;
            Play();
        }

        protected override void OnUpdate(TimeSpan time)
        {
            EventHandler<MapEventArgs> handler = LocatedAndZoomed;
            if (handler != null)
            {
                handler(this, new MapEventArgs(m_location, m_scale));
            }
            Complete();
        }
    }
}
