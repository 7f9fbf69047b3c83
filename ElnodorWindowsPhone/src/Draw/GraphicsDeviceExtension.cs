using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Elnodor.WindowsPhone.Draw
{
    /// <summary>
    /// The map's camera for the device's current viewport: draws 3D coordinates (see Screen) as a
    /// screen of the viewport's size shows them.
    /// </summary>
    public static class GraphicsDeviceExtension
    {
        public static Matrix GetViewMatrix(this GraphicsDevice graphicsDevice, float pitchAngle, float rollAngle)
        {
            return Map.GetViewMatrix(0, 0, graphicsDevice.Viewport.Height / 2f, pitchAngle, rollAngle);
        }

        public static Matrix GetProjectionMatrix(this GraphicsDevice graphicsDevice)
        {
            return Map.GetProjectionMatrix(graphicsDevice.Viewport.AspectRatio);
        }
    }
}
