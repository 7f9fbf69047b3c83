using System;
using Microsoft.Xna.Framework;

namespace Elnodor.WindowsPhone.Component
{
    /// <summary>
    /// How far, in pixels, a glide moves the map in this frame.
    /// </summary>
    public class MovedEventArgs : EventArgs
    {
        public MovedEventArgs(Vector2 velocity)
        {
            Velocity = velocity;
        }

        public Vector2 Velocity { get; private set; }
    }
}
