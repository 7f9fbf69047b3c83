using System;
using Microsoft.Xna.Framework;

namespace Elnodor.WindowsPhone.Component
{
    /// <summary>
    /// One finger moved across the screen.
    /// </summary>
    public class SoloDragEventArgs : EventArgs
    {
        public SoloDragEventArgs(Vector2 delta, Vector2 position, Vector2 originPosition)
        {
            Delta = delta;
            Position = position;
            OriginPosition = originPosition;
        }

        /// <summary>
        /// Its move since the last drag event, in pixels.
        /// </summary>
        public Vector2 Delta { get; private set; }

        /// <summary>
        /// Where it is now.
        /// </summary>
        public Vector2 Position { get; private set; }

        /// <summary>
        /// Where it touched down.
        /// </summary>
        public Vector2 OriginPosition { get; private set; }
    }
}
