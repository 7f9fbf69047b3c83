using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Threading;
using Elnodor.WindowsPhone;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace ValdeVex.Tests
{
    /// <summary>
    /// The phone's UI thread for tests that draw: a MonoGame graphics device (on SDL's offscreen
    /// driver where there is no display) made on one thread, which then runs the tests' actions in turn, as the phone
    /// runs the page and its map on one thread. GlobalXNAResource gets the device and a content
    /// manager whose every texture is blank (the app's art is not in the tree).
    /// </summary>
    internal static class XnaThread
    {
        private static readonly BlockingCollection<Action> s_work = new BlockingCollection<Action>();

        static XnaThread()
        {
            Exception error = null;
            var ready = new ManualResetEventSlim();
            var thread = new Thread(() =>
            {
                try
                {
                    var game = new Game();
                    var manager = new GraphicsDeviceManager(game);
                    ((IGraphicsDeviceManager)manager).CreateDevice();
                    GlobalXNAResource.GraphicsDevice = game.GraphicsDevice;
                    GlobalXNAResource.Content = new BlankContent();
                }
                catch (Exception e)
                {
                    error = e;
                }
                ready.Set();
                foreach (Action action in s_work.GetConsumingEnumerable())
                {
                    action();
                }
            }) { IsBackground = true };
            thread.Start();
            ready.Wait();
            if (error != null)
            {
                throw error;
            }
        }

        public static void Run(Action action)
        {
            Exception error = null;
            var done = new ManualResetEventSlim();
            s_work.Add(() =>
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    error = e;
                }
                done.Set();
            });
            done.Wait();
            if (error != null)
            {
                ExceptionDispatchInfo.Capture(error).Throw();
            }
        }

        private sealed class BlankContent : ContentManager
        {
            public BlankContent()
                : base(new GameServiceContainer())
            {
            }

            public override T Load<T>(string assetName)
            {
                var texture = new Texture2D(GlobalXNAResource.GraphicsDevice, 32, 32);
                if (typeof(T) == typeof(SpriteFont))
                {
                    var glyph = new List<Rectangle> { new Rectangle(0, 0, 16, 16) };
                    return (T)(object)new SpriteFont(texture, glyph, glyph, new List<char> { '?' }, 16, 0, new List<Vector3> { Vector3.Zero }, '?');
                }
                return (T)(object)texture;
            }
        }
    }
}
