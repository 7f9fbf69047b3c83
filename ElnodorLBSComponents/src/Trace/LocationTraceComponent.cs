/*
 * Tracks the latest reported position and tells listeners when the map should follow it, depending
 * on the trace mode. SetTracePosition stores coordinates and, in Trace mode, raises
 * ShortTraceJump. Switching TraceMdoe into Trace raises LongTraceJump instead. Both fire only once
 * a position has been set since construction or Reset, and every real mode change is followed by
 * TraceModeChanged.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Elnodor.LBS.Components;
using Elnodor.WindowsPhone;
using Elnodor.WindowsPhone.Component;
using Elnodor.WindowsPhone.Constant;
using Elnodor.WindowsPhone.IO;
using Elnodor.WindowsPhone.Text;
using System;
using System.IO.IsolatedStorage;

namespace Elnodor.LBS.Components.Trace
{
    /// <summary>
    /// Trace locator which follows the current position
    /// </summary>
    public class LocationTraceComponent
    {
        private LocationTraceMode m_mode;

        private int m_longitude;

        private int m_latitude;

        /// <summary>
        /// True after any SetTracePosition call until Reset; TraceProcess raises nothing while it
        /// is false.
        /// </summary>
        private bool m_hasFlags;

        /// <summary>
        /// Initialize
        /// </summary>
        /// <param name="traceMode"></param>
        public LocationTraceComponent(LocationTraceMode traceMode)
        {
            // The initial mode is stored without raising any event.
            m_mode = traceMode;
        }

        /// <summary>
        /// Starts in Trace mode.
        /// </summary>
        public LocationTraceComponent()
            : this (LocationTraceMode.Trace)
        {
        }

        public LocationTraceMode TraceMdoe
        {
            get { return m_mode; }

            set
            {
                // Setting the current mode again does nothing. A change into Trace raises
                // LongTraceJump before TraceModeChanged, while a change into Fixed raises only
                // TraceModeChanged.
                if (m_mode != value)
                {
                    m_mode = value;

                    switch (value)
                    {
                        case LocationTraceMode.Trace:
                            TraceProcess(true);
                            break;
                        case LocationTraceMode.Fixed:
                            break;
                        default:
                            break;
                    }

                    RaiseTraceModeChanged();
                }
            }
        }

        /// <summary>
        /// Set the current position point
        /// </summary>
        /// <param name="longitude"></param>
        /// <param name="latitude"></param>
        public void SetTracePosition(int longitude, int latitude)
        {
            // The flag is set even for a (0,0) call, which keeps the previous coordinates; with no
            // earlier position the jump then reports (0,0) from the field defaults.
            m_hasFlags = true;

            if (longitude != 0 || latitude != 0)
            {
                m_longitude = longitude;
                m_latitude = latitude;
            }

            // In Trace mode every update raises ShortTraceJump; Fixed only stores the position,
            // and any other mode value throws after storing it.
            switch (TraceMdoe)
            {
                case LocationTraceMode.Trace:
                    TraceProcess(false);
                    break;
                case LocationTraceMode.Fixed:
                    break;
                default:
                    throw new NotImplementedException();
            }
        }

        public void Reset()
        {
            // Only the flag is cleared; the stored coordinates stay and are reused if the next
            // call passes (0,0).
            m_hasFlags = false;
        }

        /// <summary>
        /// Set the trace mode without jump
        /// </summary>
        public void SetTraceWithoutJump()
        {
            // Unlike setting TraceMdoe, entering Trace here raises ShortTraceJump, and nothing
            // happens if the mode is already Trace.
            if (m_mode != LocationTraceMode.Trace)
            {
                m_mode = LocationTraceMode.Trace;
                TraceProcess(false);
                RaiseTraceModeChanged();
            }
        }

        /// <summary>
        /// Process the trace with jump flags
        /// </summary>
        /// <param name="jump"></param>
        private void TraceProcess(bool jump)
        {
            if(!m_hasFlags)
            {
                return;
            }

            // Both events carry the stored longitude as Point.X and the latitude as Point.Y.
            if (jump)
            {
                RaiseLongTraceJump(new GeoCoordinateEventArgs<Point>(new Point(
                    m_longitude, m_latitude)));
            }
            else
            {
                RaiseShortTraceJump(new GeoCoordinateEventArgs<Point>(new Point(
                    m_longitude, m_latitude)));
            }
        }

        /// <summary>
        /// Generated when the trace mode has been changed
        /// </summary>
        public event EventHandler TraceModeChanged;

        /// <summary>
        /// Generated when the trace lon lat changed without a jump
        /// </summary>
        public event EventHandler<GeoCoordinateEventArgs<Point>> ShortTraceJump;

        /// <summary>
        /// Generated when the trace lon lat jumped on switching to trace mode
        /// </summary>
        public event EventHandler<GeoCoordinateEventArgs<Point>> LongTraceJump;

        /// <summary>
        /// Genereated when the user has stop the trace jump.
        /// </summary>
        public event EventHandler StopTraceJump;


        private void RaiseTraceModeChanged()
        {
            if (TraceModeChanged != null)
            {
                TraceModeChanged(this, EventArgs.Empty);
            }
        }

        private void RaiseShortTraceJump(GeoCoordinateEventArgs<Point> e)
        {
            if (ShortTraceJump != null)
            {
                ShortTraceJump(this, e);
            }
        }

        private void RaiseLongTraceJump(GeoCoordinateEventArgs<Point> e)
        {
            if (LongTraceJump != null)
            {
                LongTraceJump(this, e);
            }
        }

        private void RaiseStopTraceJump()
        {
            if (StopTraceJump != null)
            {
                StopTraceJump(this, EventArgs.Empty);
            }
        }
    }
}
