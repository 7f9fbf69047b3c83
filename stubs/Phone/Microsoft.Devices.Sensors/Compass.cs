// Stand-in for the phone SDK's Microsoft.Devices.Sensors.Compass, for this project's phone host:
// there is no compass here, so the host plays it. It reports headings with FeedHeading; every
// started compass hears them, synchronously.
// IsSupported says whether the played phone has a compass (read once by the code at start).
using System;
using System.Collections.Generic;

namespace Microsoft.Devices.Sensors
{
    public sealed class Compass : IDisposable
    {
        #region Host side

        private static readonly List<Compass> s_started = new List<Compass>();

        /// <summary>Whether the played phone has a compass; the host sets it before the app starts.</summary>
        public static bool IsSupported = true;

        /// <summary>The host reports a heading (degrees from true north) to every started compass.</summary>
        public static void FeedHeading(double trueHeading)
        {
            CompassReading reading = new CompassReading
            {
                TrueHeading = trueHeading,
                Timestamp = DateTimeOffset.Now,
            };
            foreach (Compass compass in Started())
            {
                var ev = compass.CurrentValueChanged;
                if (ev != null)
                {
                    ev(compass, new SensorReadingEventArgs<CompassReading> { SensorReading = reading });
                }
            }
        }

        private static Compass[] Started()
        {
            lock (s_started)
            {
                return s_started.ToArray();
            }
        }

        #endregion

        public TimeSpan TimeBetweenUpdates { get; set; }

        public void Start()
        {
            lock (s_started)
            {
                if (!s_started.Contains(this))
                {
                    s_started.Add(this);
                }
            }
        }

        public void Stop()
        {
            lock (s_started)
            {
                s_started.Remove(this);
            }
        }

        public void Dispose()
        {
            Stop();
        }

        public event EventHandler<SensorReadingEventArgs<CompassReading>> CurrentValueChanged;
        public event EventHandler<CalibrationEventArgs> Calibrate;
    }
}
