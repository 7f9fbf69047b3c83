using System;
using Microsoft.Xna.Framework;

namespace Elnodor.WindowsPhone.Component
{
    /// <summary>
    /// Two fingers moved and changed their distance.
    /// </summary>
    public class PinchEventArgs : EventArgs
    {
        public PinchEventArgs(float scale, Vector2 curPosition, Vector2 curPosition2, Vector2 prePosition, Vector2 prePosition2)
        {
            Scale = scale;
            CurPosition = curPosition;
            CurPosition2 = curPosition2;
            PrePosition = prePosition;
            PrePosition2 = prePosition2;
        }

        /// <summary>
        /// Their distance now over their distance at the last event: above 1 when they spread.
        /// </summary>
        public float Scale { get; private set; }

        public Vector2 CurPosition { get; private set; }

        public Vector2 CurPosition2 { get; private set; }

        public Vector2 PrePosition { get; private set; }

        public Vector2 PrePosition2 { get; private set; }
    }
}
