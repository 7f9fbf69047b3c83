/*
 * Chooses which heading drives the base compass component: the last location (UFO) angle, the last
 * compass angle, or a locked angle. Incoming angles are always stored, but SetAngle runs only for
 * the one that matches the current source. LockAngle freezes the current value by switching the
 * source to Appointment. While locked, source requests only record the wanted source, and
 * ReleaseAngle switches to that source and reapplies its stored angle.
 */
using Elnodor.WindowsPhone.Component;
using Elnodor.WindowsPhone;
using Elnodor.WindowsPhone.Device.Location;
using Microsoft.Xna.Framework;

namespace Elnodor.LBS.Components.Trace
{
    // 角度显示
    public class AngleTraceComponent : TraceCompassComponent {
        private Map m_map;

        private float m_compassAngle;
        private float m_ufoAngle;

        bool m_scaleRestrictFlags;

        /// <summary>
        /// Both sources start at Location, the enum's zero value, so UFO angles drive the heading
        /// until another source is chosen.
        /// </summary>
        AngleSource m_currnetAngleSource;
        AngleSource m_destAngleSource;
        private enum AngleSource
        {
            Location,
            Compass,
            Appointment,
        }

        public AngleTraceComponent(Map map)
            : base(new CompassComponent (map), Vector2.Zero)
        {
            m_map = map;
        }

        //判断当前比例尺处于最大或者最小需要指南针方向恢复
        void SetScaleRestrict() {
            m_scaleRestrictFlags = true;
            Mode = TraceCompassMode.None;
        }
        void ClearScaleRestrict()
        {

        }


        public void SetUFORadians(float radians) {
            m_ufoAngle = radians;
            // Example: while the source is Compass, SetUFORadians(1.2f) only stores 1.2. A later
            // SetLocationAngleSource applies that 1.2.
            if (m_currnetAngleSource != AngleSource.Location)
                return;
            SetAngle(radians);
        }
        public void SetCompassRadians(float radians)
        {
            m_compassAngle = radians;

            if (m_currnetAngleSource != AngleSource.Compass)
                return;
            SetAngle(radians);
        }

        public void SetLocationAngleSource() {
            m_destAngleSource = AngleSource.Location;
            // While locked, only the destination changes, so the frozen angle stays shown until
            // ReleaseAngle.
            if (m_currnetAngleSource == AngleSource.Appointment)
            {
                return;
            }
            m_currnetAngleSource = AngleSource.Location;
            SetAngle(m_ufoAngle);
        }

        public void SetCompassAngleSource()
        {
            m_destAngleSource = AngleSource.Compass;
            if (m_currnetAngleSource == AngleSource.Appointment)
            {
                return;
            }
            m_currnetAngleSource = AngleSource.Compass;
            SetAngle(m_compassAngle);
        }

        public void LockAngle()
        {
            float angle;
            switch (m_currnetAngleSource)
            {
                case AngleSource.Compass:
                    angle = m_compassAngle;
                    break;
                case AngleSource.Location:
                    angle = m_ufoAngle;
                    break;
                // When the source is already Appointment this returns without change, so a second
                // lock keeps the first locked value.
                default:
                    return;
            }

            m_currnetAngleSource = AngleSource.Appointment;
            SetAngle(angle);
        }

        public void ReleaseAngle()
        {
            // The destination is only ever Location or Compass. Releasing therefore always
            // reapplies a stored angle, even when no lock was held.
            m_currnetAngleSource = m_destAngleSource;

            switch (m_currnetAngleSource)
            {
                case AngleSource.Location:
                    SetAngle(m_ufoAngle);
                    break;
                case AngleSource.Compass:
                    SetAngle(m_compassAngle);
                    break;
                default:
                    break;
            }
        }
    }
}
