using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Elnodor.WindowsPhone
{
    /// <summary>
    /// The XNA objects every drawer of the app shares: the device the start page takes from the
    /// SharedGraphicsDeviceManager, the app's ContentManager, the SpriteBatch the page framework
    /// draws with, the theme's accent colour and the road-number font.
    /// </summary>
    public static class GlobalXNAResource
    {
        public static GraphicsDevice GraphicsDevice { get; set; }

        public static ContentManager Content { get; set; }

        /// <summary>
        /// Made by XNAPageFramework on its first run; begun while the drawers draw.
        /// </summary>
        public static SpriteBatch SpriteBatch { get; internal set; }

        public static Color AccentColor { get; set; }

        public static SpriteFont RoadNumFont { get; set; }
    }
}
