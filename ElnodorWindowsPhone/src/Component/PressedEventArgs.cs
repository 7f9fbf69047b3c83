using System;
using Microsoft.Xna.Framework;

namespace Elnodor.WindowsPhone.Component
{
    /// <summary>
    /// A finger touched the screen.
    /// </summary>
    public class PressedEventArgs : EventArgs
    {
        public PressedEventArgs(Vector2 position)
        {
            Position = position;
        }

        /// <summary>
        /// Where it touched.
        /// </summary>
        public Vector2 Position { get; private set; }
    }
}
