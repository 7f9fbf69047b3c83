// Stand-in for XNA's SharedGraphicsDeviceManager (Microsoft.Xna.Framework, phone only), for this
// project's phone host: the app's lifetime object through which pages reach the graphics device.
// The host's MonoGame window owns the device and hands it in; the map is drawn on it whenever a
// GameTimer draws. As XNA's, it is the graphics device service through which a ContentManager
// loads textures.
using System;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework
{
    public class SharedGraphicsDeviceManager : IGraphicsDeviceService
    {
        public SharedGraphicsDeviceManager()
        {
            PreferredBackBufferWidth = 480;
            PreferredBackBufferHeight = 800;
            Current = this;
        }

        public static SharedGraphicsDeviceManager Current { get; private set; }

        /// <summary>
        /// The host's device; null until the host's window has one.
        /// </summary>
        public GraphicsDevice GraphicsDevice { get; set; }

        public event EventHandler<EventArgs> DeviceCreated;

        public event EventHandler<EventArgs> DeviceDisposing;

        public event EventHandler<EventArgs> DeviceReset;

        public event EventHandler<EventArgs> DeviceResetting;

        public int PreferredBackBufferWidth { get; set; }

        public int PreferredBackBufferHeight { get; set; }

        /// <summary>
        /// Kept as asked; the host's window keeps its own back buffer.
        /// </summary>
        public SurfaceFormat PreferredBackBufferFormat { get; set; }

        public int MultiSampleCount { get; set; }

        /// <summary>
        /// On the phone, true lets XNA draw over the page. Here the host's window shows whatever
        /// the page's timer draws, so nothing needs switching.
        /// </summary>
        public void SetSharingMode(bool enabled)
        {
        }
    }
}
