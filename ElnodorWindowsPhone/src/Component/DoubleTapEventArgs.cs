using System;
using Microsoft.Xna.Framework;

namespace Elnodor.WindowsPhone.Component
{
    /// <summary>
    /// A second tap close to the first and soon after it.
    /// </summary>
    public class DoubleTapEventArgs : EventArgs
    {
        public DoubleTapEventArgs(Vector2 position)
        {
            Position = position;
        }

        /// <summary>
        /// Where the finger lifted.
        /// </summary>
        public Vector2 Position { get; private set; }
    }
}
