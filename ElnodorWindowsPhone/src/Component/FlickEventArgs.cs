using System;
using Microsoft.Xna.Framework;

namespace Elnodor.WindowsPhone.Component
{
    /// <summary>
    /// A dragging finger lifted while still moving fast.
    /// </summary>
    public class FlickEventArgs : EventArgs
    {
        public FlickEventArgs(Vector2 velocity, Vector2 position)
        {
            Velocity = velocity;
            Position = position;
        }

        /// <summary>
        /// Its speed at release, in pixels per second.
        /// </summary>
        public Vector2 Velocity { get; private set; }

        /// <summary>
        /// Where it lifted.
        /// </summary>
        public Vector2 Position { get; private set; }
    }
}
