using System;
using Microsoft.Xna.Framework;

namespace Elnodor.WindowsPhone.Component
{
    /// <summary>
    /// A finger stayed down without moving (Hold), and keeps holding (Holding).
    /// </summary>
    public class HoldEventArgs : EventArgs
    {
        public HoldEventArgs(Vector2 position)
        {
            Position = position;
        }

        /// <summary>
        /// Where the finger is.
        /// </summary>
        public Vector2 Position { get; private set; }
    }
}
