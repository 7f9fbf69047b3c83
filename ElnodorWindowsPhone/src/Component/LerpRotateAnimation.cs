using System;
using Microsoft.Xna.Framework;

namespace Elnodor.WindowsPhone.Component
{
    /// <summary>
    /// Turns and tilts the map evenly from one angle to another, the short way round.
    /// </summary>
    public class LerpRotateAnimation : AnimationBase
    {
        private float m_startYaw;
        private float m_yawChange;
        private float m_startPitch;
        private float m_pitchChange;
        private double m_milliseconds;

        /// <summary>
        /// Raised each frame with the angle reached.
        /// </summary>
        public event EventHandler<AngleEventArgs> AngleChanged;

        /// <summary>
        /// Starts a turn from (yaw, pitch) to (destYaw, destPitch), radians, that takes the given
        /// milliseconds.
        /// </summary>
        public void SetRotate(float yaw, float pitch, float destYaw, float destPitch, double milliseconds)
        {
            m_startYaw = yaw;
            m_yawChange = MathHelper.WrapAngle(destYaw - yaw);
            m_startPitch = pitch;
            m_pitchChange = destPitch - pitch;
            m_milliseconds = milliseconds;
            Play();
        }

        protected override void OnUpdate(TimeSpan time)
        {
            float u = m_milliseconds > 0 ? (float)Math.Min(time.TotalMilliseconds / m_milliseconds, 1) : 1;
            EventHandler<AngleEventArgs> handler = AngleChanged;
            if (handler != null)
            {
                handler(this, new AngleEventArgs(MathHelper.WrapAngle(m_startYaw + m_yawChange * u), m_startPitch + m_pitchChange * u));
            }
            if (u >= 1)
            {
                Complete();
            }
        }
    }
}
