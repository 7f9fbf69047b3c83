using System;
using Microsoft.Xna.Framework;

namespace Elnodor.WindowsPhone.Component
{
    /// <summary>
    /// The map scale a zoom has reached, and the screen point it zooms about.
    /// </summary>
    public class ZoomEventArgs : EventArgs
    {
        public ZoomEventArgs(float scale, Vector2 position)
        {
            Scale = scale;
            Position = position;
        }

        public float Scale { get; private set; }

        public Vector2 Position { get; private set; }
    }
}
