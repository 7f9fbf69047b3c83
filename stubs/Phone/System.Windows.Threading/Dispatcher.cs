// Stand-in for Silverlight's Dispatcher and DispatcherTimer, for this project's phone host: work
// and timers wait in a queue that the host's loop (or a test) runs with Dispatcher.Pump; any
// thread may queue work. An exception of queued work is thrown on to the host's loop.
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace System.Windows.Threading
{
    public class Dispatcher
    {
        private readonly object m_lock = new object();

        private readonly Queue<DispatcherOperation> m_queue = new Queue<DispatcherOperation>();

        private readonly List<DispatcherTimer> m_timers = new List<DispatcherTimer>();

        private readonly Stopwatch m_clock = Stopwatch.StartNew();

        internal Dispatcher()
        {
        }

        internal TimeSpan Now
        {
            get { return m_clock.Elapsed; }
        }

        public DispatcherOperation BeginInvoke(Action a)
        {
            return BeginInvoke((Delegate)a);
        }

        public DispatcherOperation BeginInvoke(Delegate d, params object[] args)
        {
            var operation = new DispatcherOperation(d, args);
            lock (m_lock)
            {
                m_queue.Enqueue(operation);
            }
            return operation;
        }

        /// <summary>
        /// Host: runs the work queued so far and the timers that are due; returns how many ran.
        /// </summary>
        public int Pump()
        {
            var work = new List<Action>();
            lock (m_lock)
            {
                while (m_queue.Count > 0)
                {
                    DispatcherOperation operation = m_queue.Dequeue();
                    work.Add(operation.Invoke);
                }
                TimeSpan now = this.Now;
                foreach (DispatcherTimer timer in m_timers.ToArray())
                {
                    if (timer.m_due <= now)
                    {
                        timer.m_due = now + timer.Interval;
                        work.Add(timer.RaiseTick);
                    }
                }
            }
            foreach (Action action in work)
            {
                action();
            }
            return work.Count;
        }

        internal void AddTimer(DispatcherTimer timer)
        {
            lock (m_lock)
            {
                timer.m_due = this.Now + timer.Interval;
                if (!m_timers.Contains(timer))
                {
                    m_timers.Add(timer);
                }
            }
        }

        internal void RemoveTimer(DispatcherTimer timer)
        {
            lock (m_lock)
            {
                m_timers.Remove(timer);
            }
        }
    }

    public sealed class DispatcherOperation
    {
        private readonly Delegate m_method;

        private readonly object[] m_args;

        internal DispatcherOperation(Delegate method, object[] args)
        {
            m_method = method;
            m_args = args;
        }

        internal void Invoke()
        {
            var action = m_method as Action;
            if (action != null)
            {
                action();
            }
            else
            {
                m_method.DynamicInvoke(m_args);
            }
        }
    }

    /// <summary>
    /// Raises Tick on the host's loop every Interval while enabled.
    /// </summary>
    public class DispatcherTimer
    {
        internal TimeSpan m_due;

        public TimeSpan Interval { get; set; }

        public bool IsEnabled { get; private set; }

        public event EventHandler Tick;

        public void Start()
        {
            this.IsEnabled = true;
            Deployment.Current.Dispatcher.AddTimer(this);
        }

        public void Stop()
        {
            this.IsEnabled = false;
            Deployment.Current.Dispatcher.RemoveTimer(this);
        }

        internal void RaiseTick()
        {
            if (this.IsEnabled && Tick != null)
            {
                Tick(this, EventArgs.Empty);
            }
        }
    }
}
