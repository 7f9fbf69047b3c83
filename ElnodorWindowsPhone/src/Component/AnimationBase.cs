using System;
using Microsoft.Xna.Framework;

namespace Elnodor.WindowsPhone.Component
{
    /// <summary>
    /// The running state and events of an animation shown by the time since it started. Its
    /// time starts at the frame it is first updated in, so being updated twice in one frame (by
    /// two players) shows the same picture twice.
    /// </summary>
    public abstract class AnimationBase : IAnimation
    {
        private bool m_timeStarted;
        private TimeSpan m_startTime;

        public bool IsRunning { get; private set; }

        public event EventHandler Playing;

        public event EventHandler Completed;

        public event EventHandler Stopped;

        public void Update(GameTimerEventArgs e)
        {
            if (!IsRunning)
            {
                return;
            }
            if (!m_timeStarted)
            {
                m_timeStarted = true;
                m_startTime = e.TotalTime - e.ElapsedTime;
            }
            OnUpdate(e.TotalTime - m_startTime);
        }

        public void Stop()
        {
            if (IsRunning)
            {
                IsRunning = false;
                Raise(Stopped);
            }
        }

        /// <summary>
        /// Shows the animation at this time since it started, and calls Complete at its end.
        /// </summary>
        protected abstract void OnUpdate(TimeSpan time);

        /// <summary>
        /// Starts the animation again from its beginning.
        /// </summary>
        protected void Play()
        {
            m_timeStarted = false;
            IsRunning = true;
            Raise(Playing);
        }

        protected void Complete()
        {
            IsRunning = false;
            Raise(Completed);
        }

        /// <summary>
        /// The share of the way done at share u of the time, when the first and the last ratio of
        /// the time speed up from and slow down to rest (ratio at most 0.5).
        /// </summary>
        protected static double Ease(double u, double ratio)
        {
            if (ratio <= 0)
            {
                return u;
            }
            double peak = 1 / (1 - ratio);
            if (u < ratio)
            {
                return peak * u * u / (2 * ratio);
            }
            if (u <= 1 - ratio)
            {
                return peak * (u - ratio / 2);
            }
            return 1 - peak * (1 - u) * (1 - u) / (2 * ratio);
        }

        private void Raise(EventHandler handler)
        {
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
