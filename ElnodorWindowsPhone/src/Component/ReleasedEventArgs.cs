using System;
using Microsoft.Xna.Framework;

namespace Elnodor.WindowsPhone.Component
{
    /// <summary>
    /// A finger left the screen.
    /// </summary>
    public class ReleasedEventArgs : EventArgs
    {
        public ReleasedEventArgs(Vector2 position)
        {
            Position = position;
        }

        /// <summary>
        /// Where it lifted.
        /// </summary>
        public Vector2 Position { get; private set; }
    }
}
