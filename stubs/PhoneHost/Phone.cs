// Stand-in for the phone, for this project's start: a MonoGame window of the phone's 480x800
// screen. It starts the app as the phone does (App and its lifetime objects, Launching, the start
// page its manifest names, or a caller's page given), then each frame (30 a second, the phone's rate) runs the script's next step, the
// Dispatcher's queued work and timers and the GameTimers, and shows what they drew; when nothing
// was drawn the screen keeps the last frame. The back key on the first page, or the script's end,
// closes the app as the phone does (Closing). Touches go to XNA's TouchPanel as the phone's touch
// screen feeds it: MonoGame's DesktopGL platform passes no touch events of its own (it drops
// SDL's finger events), so they are handed to TouchPanel's own event entry.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Xml.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using Rendarix.View.ValdeVex;

namespace PhoneHost
{
    public sealed class Phone : Game
    {
        public const int Width = 480;
        public const int Height = 800;

        private static readonly MethodInfo s_addTouch = typeof(TouchPanel).GetMethod("AddEvent",
            BindingFlags.NonPublic | BindingFlags.Static, null,
            new[] { typeof(int), typeof(TouchLocationState), typeof(Vector2) }, null);

        private readonly GraphicsDeviceManager m_graphics;
        private readonly Script m_script;
        private readonly Color[] m_screen = new Color[Width * Height];
        private readonly Uri m_startPage;
        private App m_app;
        private bool m_drawn;
        private bool m_closed;

        /// <summary>
        /// The phone with the app; a caller's page (startPage, of any loaded assembly) is shown
        /// instead of the start page the manifest names.
        /// </summary>
        public Phone(string[] script, Uri startPage = null)
        {
            m_startPage = startPage;
            m_graphics = new GraphicsDeviceManager(this)
            {
                PreferredBackBufferWidth = Width,
                PreferredBackBufferHeight = Height,
            };
            this.TargetElapsedTime = TimeSpan.FromTicks(333333);
            this.Window.Title = "ValdeVex";
            m_script = script != null ? new Script(this, script) : null;
            PhoneReport.Reported += text => Console.WriteLine("phone: " + text);
        }

        public bool Failed { get; set; }

        public App App
        {
            get { return m_app; }
        }

        /// <summary>
        /// The phone starts the app: its lifetime objects, Launching, the start page.
        /// </summary>
        protected override void LoadContent()
        {
            m_app = new App();
            SharedGraphicsDeviceManager.Current.GraphicsDevice = this.GraphicsDevice;
            foreach (object lifetimeObject in m_app.ApplicationLifetimeObjects)
            {
                var service = lifetimeObject as IApplicationService;
                if (service != null)
                {
                    service.StartService(new ApplicationServiceContext());
                }
                var aware = lifetimeObject as IApplicationLifetimeAware;
                if (aware != null)
                {
                    aware.Starting();
                }
            }
            foreach (object lifetimeObject in m_app.ApplicationLifetimeObjects)
            {
                var aware = lifetimeObject as IApplicationLifetimeAware;
                if (aware != null)
                {
                    aware.Started();
                }
            }
            XElement task = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "WMAppManifest.xml")).Descendants("DefaultTask").First();
            m_app.RootFrame.Navigate(m_startPage ?? new Uri("/" + task.Attribute("NavigationPage").Value, UriKind.Relative));
        }

        protected override void Update(GameTime gameTime)
        {
            try
            {
                System.Windows.Deployment.Current.Dispatcher.Pump();
                if (m_script != null && !m_closed && !m_script.Step(gameTime.TotalGameTime))
                {
                    Close();
                }
                if (GameTimer.Tick(gameTime.ElapsedGameTime))
                {
                    m_drawn = true;
                }
            }
            catch (Exception exception)
            {
                Console.Error.WriteLine("phone: the app failed: " + exception);
                this.Failed = true;
                Exit();
            }
            if (!m_drawn)
            {
                SuppressDraw();
            }
            base.Update(gameTime);
        }

        /// <summary>
        /// Shows the frame the app drew, and keeps it for screenshots.
        /// </summary>
        protected override void Draw(GameTime gameTime)
        {
            this.GraphicsDevice.GetBackBufferData(m_screen);
            m_drawn = false;
            base.Draw(gameTime);
        }

        /// <summary>
        /// The phone closes the app: Closing, then the window ends.
        /// </summary>
        public void Close()
        {
            if (m_closed)
            {
                return;
            }
            m_closed = true;
            foreach (object lifetimeObject in m_app.ApplicationLifetimeObjects)
            {
                var aware = lifetimeObject as IApplicationLifetimeAware;
                if (aware != null)
                {
                    aware.Exiting();
                    aware.Exited();
                }
                var service = lifetimeObject as IApplicationService;
                if (service != null)
                {
                    service.StopService();
                }
            }
            Exit();
        }

        /// <summary>
        /// Writes the screen as it shows now to a PNG file.
        /// </summary>
        public void SaveScreen(string path)
        {
            using (var texture = new Texture2D(this.GraphicsDevice, Width, Height))
            using (FileStream file = File.Create(path))
            {
                texture.SetData(m_screen);
                texture.SaveAsPng(file, Width, Height);
            }
        }

        /// <summary>
        /// A finger touches, moves on or leaves the screen.
        /// </summary>
        public static void Touch(int finger, TouchLocationState state, Vector2 position)
        {
            s_addTouch.Invoke(null, new object[] { finger, state, position });
        }
    }
}
