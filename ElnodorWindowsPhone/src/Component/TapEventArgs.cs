using System;
using Microsoft.Xna.Framework;

namespace Elnodor.WindowsPhone.Component
{
    /// <summary>
    /// A finger touched and lifted without moving or holding.
    /// </summary>
    public class TapEventArgs : EventArgs
    {
        public TapEventArgs(Vector2 position)
        {
            Position = position;
        }

        /// <summary>
        /// Where the finger lifted.
        /// </summary>
        public Vector2 Position { get; private set; }
    }
}
