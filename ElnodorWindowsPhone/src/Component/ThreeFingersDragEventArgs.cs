using System;
using Microsoft.Xna.Framework;

namespace Elnodor.WindowsPhone.Component
{
    /// <summary>
    /// Three fingers moved across the screen.
    /// </summary>
    public class ThreeFingersDragEventArgs : EventArgs
    {
        public ThreeFingersDragEventArgs(Vector2 position)
        {
            Position = position;
        }

        /// <summary>
        /// Their centre now.
        /// </summary>
        public Vector2 Position { get; private set; }
    }
}
