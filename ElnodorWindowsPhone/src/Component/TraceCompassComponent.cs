using System;
using Microsoft.Xna.Framework;

namespace Elnodor.WindowsPhone.Component
{
    /// <summary>
    /// Turns a map by a heading as its mode says: with the heading up (Head, LocationAngle), north
    /// up (North, NorthHold) or not at all (None). The turn is handed on as the map's yaw by
    /// YawAngleChanged.
    /// </summary>
    public class TraceCompassComponent
    {
        private TraceCompassMode m_mode;
        private float m_angle;

        /// <summary>
        /// The compass and its screen position are the maker's; the map's yaw is all that is turned.
        /// </summary>
        public TraceCompassComponent(CompassComponent compass, Vector2 position)
        {
        }

        /// <summary>
        /// Setting a mode raises TraceModeSetting, then TraceModeChanged if it differs, and turns
        /// the map to it.
        /// </summary>
        public TraceCompassMode Mode
        {
            get { return m_mode; }
            set
            {
                bool changed = m_mode != value;
                m_mode = value;
                Raise(TraceModeSetting);
                if (changed)
                {
                    Raise(TraceModeChanged);
                    Turn();
                }
            }
        }

        public event EventHandler TraceModeSetting;

        public event EventHandler TraceModeChanged;

        /// <summary>
        /// The yaw, radians clockwise, the map is to be turned to.
        /// </summary>
        public event EventHandler<AngleEventArgs> YawAngleChanged;

        /// <summary>
        /// The heading, in radians as the map's yaw, that turns it heading up.
        /// </summary>
        protected void SetAngle(float radians)
        {
            m_angle = radians;
            if (m_mode == TraceCompassMode.Head || m_mode == TraceCompassMode.LocationAngle)
            {
                RaiseYawAngleChanged(m_angle);
            }
        }

        /// <summary>
        /// Turns the map to a new mode.
        /// </summary>
        private void Turn()
        {
            switch (m_mode)
            {
                case TraceCompassMode.Head:
                case TraceCompassMode.LocationAngle:
                    RaiseYawAngleChanged(m_angle);
                    break;
                case TraceCompassMode.North:
                case TraceCompassMode.NorthHold:
                    RaiseYawAngleChanged(0);
                    break;
            }
        }

        private void RaiseYawAngleChanged(float yaw)
        {
            EventHandler<AngleEventArgs> handler = YawAngleChanged;
            if (handler != null)
            {
                handler(this, new AngleEventArgs(yaw, 0));
            }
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
