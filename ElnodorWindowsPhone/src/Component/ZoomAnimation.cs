using System;
using Microsoft.Xna.Framework;

namespace Elnodor.WindowsPhone.Component
{
    /// <summary>
    /// Zooms the map about a screen point, from the scale it has to that scale divided (zoom in)
    /// or multiplied (zoom out) by a ratio.
    /// </summary>
    public class ZoomAnimation : AnimationBase
    {
        private const double ZOOM_SECONDS = 0.3;

        private Vector2 m_position;
        private double m_startScale;
        private double m_endScale;

        /// <summary>
        /// Raised each frame with the scale reached.
        /// </summary>
        public event EventHandler<ZoomEventArgs> ZoomChanged;

        public void ZoomIn(Vector2 position, double mapScale, double ratio)
        {
            Zoom(position, mapScale, mapScale / ratio);
        }

        public void ZoomOut(Vector2 position, double mapScale, double ratio)
        {
            Zoom(position, mapScale, mapScale * ratio);
        }

        private void Zoom(Vector2 position, double startScale, double endScale)
        {
            m_position = position;
            m_startScale = startScale;
            m_endScale = endScale;
            Play();
        }

        protected override void OnUpdate(TimeSpan time)
        {
            double u = Math.Min(time.TotalSeconds / ZOOM_SECONDS, 1);
            // Even steps of the scale's logarithm look like even zooming.
            double scale = m_startScale * Math.Pow(m_endScale / m_startScale, u);
            EventHandler<ZoomEventArgs> handler = ZoomChanged;
            if (handler != null)
            {
                handler(this, new ZoomEventArgs((float)scale, m_position));
            }
            if (u >= 1)
            {
                Complete();
            }
        }
    }
}
