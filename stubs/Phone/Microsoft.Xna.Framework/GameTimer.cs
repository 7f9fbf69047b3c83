// Stand-in for XNA's GameTimer (Microsoft.Xna.Framework, phone only), for this project's phone
// host: the host calls GameTimer.Tick once a frame; every started timer then raises Update once
// per UpdateInterval that has passed, and Draw after its updates.
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework
{
    public sealed class GameTimer
    {
        private static readonly List<GameTimer> s_started = new List<GameTimer>();
        private static bool s_frameSuppressed;

        private TimeSpan m_totalTime;
        private TimeSpan m_pending;
        private TimeSpan m_sinceDraw;

        public GameTimer()
        {
            // The phone's default: 30 updates a second.
            UpdateInterval = TimeSpan.FromTicks(333333);
        }

        public TimeSpan UpdateInterval { get; set; }

        public event EventHandler<GameTimerEventArgs> Update;

        public event EventHandler<GameTimerEventArgs> Draw;

        public void Start()
        {
            if (!s_started.Contains(this))
            {
                s_started.Add(this);
            }
        }

        public void Stop()
        {
            s_started.Remove(this);
            m_pending = TimeSpan.Zero;
        }

        /// <summary>
        /// Asks the host not to show the frame being drawn (the previous one stays on screen).
        /// </summary>
        public static void SuppressFrame()
        {
            s_frameSuppressed = true;
        }

        /// <summary>
        /// Host: advances every started timer by the frame's elapsed time. True when some timer drew
        /// a frame that was not suppressed.
        /// </summary>
        public static bool Tick(TimeSpan elapsed)
        {
            bool drawn = false;
            foreach (GameTimer timer in s_started.ToArray())
            {
                s_frameSuppressed = false;
                if (timer.Advance(elapsed) && !s_frameSuppressed)
                {
                    drawn = true;
                }
            }
            return drawn;
        }

        private bool Advance(TimeSpan elapsed)
        {
            m_pending += elapsed;
            m_sinceDraw += elapsed;
            bool updated = false;
            while (m_pending >= UpdateInterval && s_started.Contains(this))
            {
                m_pending -= UpdateInterval;
                m_totalTime += UpdateInterval;
                updated = true;
                Raise(Update, new GameTimerEventArgs(m_totalTime, UpdateInterval));
            }
            if (!updated || !s_started.Contains(this))
            {
                return false;
            }
            GameTimerEventArgs e = new GameTimerEventArgs(m_totalTime, m_sinceDraw);
            m_sinceDraw = TimeSpan.Zero;
            Raise(Draw, e);
            return true;
        }

        private void Raise(EventHandler<GameTimerEventArgs> handler, GameTimerEventArgs e)
        {
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }
}
