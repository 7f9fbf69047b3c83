using System;

namespace Elnodor.WindowsPhone.Component
{
    /// <summary>
    /// Moves the map centre from one geo point to another at a given top speed.
    /// </summary>
    public class TransplantAnimation : AnimationBase
    {
        private DVector2 m_start;
        private DVector2 m_end;
        private double m_ratio;
        private double m_duration;

        /// <summary>
        /// Raised each frame with the centre reached.
        /// </summary>
        public event EventHandler<MapEventArgs> Transplant;

        /// <summary>
        /// Starts a move from start to end (geo units) whose top speed is the length of velocity
        /// (geo units a second); the first and the last ratio of its time speed up and slow down.
        /// </summary>
        public void SetTransform(DVector2 start, DVector2 end, DVector2 velocity, double ratio)
        {
            m_start = start;
            m_end = end;
            m_ratio = ratio;
            double speed = velocity.Length();
            m_duration = speed > 0 ? (end - start).Length() / (speed * (1 - ratio)) : 0;
            Play();
        }

        protected override void OnUpdate(TimeSpan time)
        {
            double u = m_duration > 0 ? time.TotalSeconds / m_duration : 1;
            if (u >= 1)
            {
                RaiseTransplant(m_end);
                Complete();
                return;
            }
            RaiseTransplant(m_start + (m_end - m_start) * Ease(u, m_ratio));
        }

        private void RaiseTransplant(DVector2 location)
        {
            EventHandler<MapEventArgs> handler = Transplant;
            if (handler != null)
            {
                handler(this, new MapEventArgs(location, 0));
            }
        }
    }
}
