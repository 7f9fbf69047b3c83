using System;
using Microsoft.Xna.Framework;

namespace Elnodor.WindowsPhone.Component
{
    /// <summary>
    /// Two fingers moved together without changing their distance.
    /// </summary>
    public class MultDragEventArgs : EventArgs
    {
        public MultDragEventArgs(Vector2 delta, Vector2 position)
        {
            Delta = delta;
            Position = position;
        }

        /// <summary>
        /// The move of their midpoint since the last event.
        /// </summary>
        public Vector2 Delta { get; private set; }

        /// <summary>
        /// Their midpoint now.
        /// </summary>
        public Vector2 Position { get; private set; }
    }
}
