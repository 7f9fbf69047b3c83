using System;
using Microsoft.Xna.Framework;

namespace Elnodor.WindowsPhone.Component
{
    /// <summary>
    /// Lets the map glide on after a flick, slowing down until it rests.
    /// </summary>
    public class MoveAnimation : AnimationBase
    {
        /// <summary>
        /// The glide's speed falls by e in this time, so it goes on this long at its first speed.
        /// </summary>
        private const double GLIDE_SECONDS = 0.3;

        /// <summary>
        /// Pixels a second below which the map rests.
        /// </summary>
        private const double REST_SPEED = 20;

        private Vector2 m_velocity;
        private double m_duration;
        private Vector2 m_moved;

        /// <summary>
        /// Raised each frame with the pixels the map moves in it.
        /// </summary>
        public event EventHandler<MovedEventArgs> MoveChanged;

        /// <summary>
        /// Starts a glide at the flick's velocity (pixels a second); position is where the flick
        /// left the screen.
        /// </summary>
        public void SetPower(Vector2 velocity, Vector2 position)
        {
            m_velocity = velocity;
            double speed = velocity.Length();
            m_duration = speed > REST_SPEED ? GLIDE_SECONDS * Math.Log(speed / REST_SPEED) : 0;
            m_moved = Vector2.Zero;
            Play();
        }

        protected override void OnUpdate(TimeSpan time)
        {
            double t = Math.Min(time.TotalSeconds, m_duration);
            Vector2 moved = m_velocity * (float)(GLIDE_SECONDS * (1 - Math.Exp(-t / GLIDE_SECONDS)));
            Vector2 step = moved - m_moved;
            m_moved = moved;
            EventHandler<MovedEventArgs> handler = MoveChanged;
            if (handler != null)
            {
                handler(this, new MovedEventArgs(step));
            }
            if (time.TotalSeconds >= m_duration)
            {
                Complete();
            }
        }
    }
}
