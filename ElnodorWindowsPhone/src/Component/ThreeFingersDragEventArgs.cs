using System;
using Microsoft.Xna.Framework;

namespace Elnodor.WindowsPhone.Component
{
    /// <summary>
    /// Three fingers moved across the screen.
    /// </summary>
    public class ThreeFingersDragEventArgs : EventArgs
    {
        public ThreeFingersDragEventArgs(Vector2 delta, Vector2 position)
        {
            Delta = delta;
            Position = position;
        }

        /// <summary>
        /// The move of their centre since the last event.
        /// </summary>
        public Vector2 Delta { get; private set; }

        /// <summary>
        /// Their centre now.
        /// </summary>
        public Vector2 Position { get; private set; }
    }
}
