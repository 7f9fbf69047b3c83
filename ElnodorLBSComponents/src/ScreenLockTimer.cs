using System;
using System.Threading;

namespace Elnodor.LBS.Components
{
    /// <summary>
    /// The timer which calls a timeout process when it has not been
    /// retimed within the due time.
    /// </summary>
    public class ScreenLockTimer : IDisposable
    {
        private Timer m_economizeTimer;

        private bool m_enabled;

        /// <summary>
        /// Gets or sets whether to enable the timer.
        /// </summary>
        public bool Running
        {
            get { return m_enabled; }
            set 
            {
                // same.
                if (m_enabled == value)
                {
                    return;
                }

                m_enabled = value;

                // start or stop the <see cref="m_economizeTimer"/>.
                Dispose();
                // Any existing timer is disposed first, so at most one timer exists. A restart
                // also clears IsTimeout.
                if (value)
                {
                    lock (m_timerLocker)
                    {
                        IsTimeout = false;
                        // After the first timeout, the timer fires again every 7 days until it is
                        // retimed or stopped.
                        m_economizeTimer = new Timer(OnTick, null, m_dueTime, TimeSpan.FromDays(7));
                    }
                }
            }
        }

        /// <summary>
        /// Gets whether the timer has been timeout.
        /// </summary>
        public bool IsTimeout { get; private set; }

        private object m_timerLocker = new object();

        private Action m_timeoutProcess;

        private TimeSpan m_dueTime;

        public ScreenLockTimer(TimeSpan dueTime)
        {
            m_dueTime = dueTime;
        }

        /// <summary>
        /// The default due time is 30 minutes.
        /// </summary>
        public ScreenLockTimer()
            : this(TimeSpan.FromMinutes(30))
        {
        }

        /// <summary>
        /// Start the timer.
        /// </summary>
        /// <param name="timeoutProcess"></param>
        public void Start(Action timeoutProcess)
        {
            m_timeoutProcess = timeoutProcess;
            // If the timer is already running, only the action is replaced. The countdown is not
            // restarted.
            Running = true;
        }

        /// <summary>
        /// Stop the timer.
        /// </summary>
        public void Stop()
        {
            Running = false;
        }

        /// <summary>
        /// Restart to count.
        /// </summary>
        public void Retime()
        {
            if (m_enabled)
            {
                lock (m_timerLocker)
                {
                    // Pushes the timeout a full due time into the future from now.
                    m_economizeTimer.Change(m_dueTime, TimeSpan.FromDays(7));
                }
            }
        }

        /// <summary>
        /// Release resources.
        /// </summary>
        public void Dispose()
        {
            lock (m_timerLocker)
            {
                if (m_economizeTimer != null)
                {
                    m_economizeTimer.Dispose();
                    m_economizeTimer = null;
                }
            }
        }

        /// <summary>
        /// Runs on a System.Threading.Timer thread, so the timeout action runs off the UI thread
        /// while holding the lock.
        /// </summary>
        private void OnTick(object state)
        {
            lock (m_timerLocker)
            {
                // A tick that arrives once Running is false does nothing.
                if (Running)
                {
                    if (m_timeoutProcess != null)
                    {
                        m_timeoutProcess();
                    }

                    // Set only after the action returns.
                    IsTimeout = true;
                }
            }
        }
    }
}
