using System;

namespace Elnodor.WindowsPhone.Component
{
    /// <summary>
    /// Moves the map centre from one geo point to another, as TransplantAnimation does, while the
    /// scale goes from a start to an end scale, bent towards a middle one on the way.
    /// </summary>
    public class JumpAnimation : AnimationBase
    {
        private DVector2 m_start;
        private DVector2 m_end;
        private double m_ratio;
        private double m_duration;
        private double m_logStartScale;
        private double m_logMiddleScale;
        private double m_logEndScale;

        /// <summary>
        /// Raised each frame with the centre and scale reached.
        /// </summary>
        public event EventHandler<MapEventArgs> Jump;

        /// <summary>
        /// Starts a jump from start to end (geo units) whose top speed is the length of velocity
        /// (geo units a second); the first and the last ratio of its time speed up and slow down.
        /// The scale follows a curve from startScale to endScale pulled towards middleScale.
        /// </summary>
        public void SetJump(DVector2 start, DVector2 end, DVector2 velocity, double ratio, double startScale, double middleScale, double endScale)
        {
            m_start = start;
            m_end = end;
            m_ratio = ratio;
            double speed = velocity.Length();
            m_duration = speed > 0 ? (end - start).Length() / (speed * (1 - ratio)) : 0;
            m_logStartScale = Math.Log(startScale);
            m_logMiddleScale = Math.Log(middleScale);
            m_logEndScale = Math.Log(endScale);
            Play();
        }

        protected override void OnUpdate(TimeSpan time)
        {
            double u = m_duration > 0 ? time.TotalSeconds / m_duration : 1;
            double p = u >= 1 ? 1 : Ease(u, m_ratio);
            // A quadratic curve of the scale's logarithm, so zooming looks even on the way.
            double logScale = (1 - p) * (1 - p) * m_logStartScale + 2 * p * (1 - p) * m_logMiddleScale + p * p * m_logEndScale;
            EventHandler<MapEventArgs> handler = Jump;
            if (handler != null)
            {
                handler(this, new MapEventArgs(m_start + (m_end - m_start) * p, Math.Exp(logScale)));
            }
            if (u >= 1)
            {
                Complete();
            }
        }
    }
}
