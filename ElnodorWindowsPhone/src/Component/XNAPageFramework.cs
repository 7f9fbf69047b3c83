using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;

namespace Elnodor.WindowsPhone.Component
{
    /// <summary>
    /// Runs the XNA side of a page on a GameTimer. On the first run it makes the shared
    /// SpriteBatch, lets its owner make and link the components (InitializingComponents) and loads
    /// the draw chain's content. Each update turns the touch panel's fingers into gestures for the
    /// gesture chain and updates the draw chain; each draw draws the draw chain when one of its
    /// drawers needs it.
    /// </summary>
    public class XNAPageFramework
    {
        #region Fields

        private readonly GameTimer m_timer = new GameTimer();
        private bool m_initialized;
        private Action m_stopCallback;
        private PhoneApplicationPage m_page;

        #endregion

        public XNAPageFramework()
        {
            DrawComponent = new DrawComponent();
            GestureComponent = new GestureComponent();
            m_timer.UpdateInterval = TimeSpan.FromTicks(333333);
            m_timer.Update += OnTimerUpdate;
            m_timer.Draw += OnTimerDraw;
        }

        #region Properties

        /// <summary>
        /// The root of the draw chain.
        /// </summary>
        public DrawComponent DrawComponent { get; private set; }

        /// <summary>
        /// The root of the gesture chain.
        /// </summary>
        public GestureComponent GestureComponent { get; private set; }

        public bool IsRunning { get; private set; }

        #endregion

        #region Events

        /// <summary>
        /// Raised on the first run, before content is loaded: the components are made and linked.
        /// </summary>
        public event EventHandler InitializingComponents;

        public event EventHandler LoadingContent;

        /// <summary>
        /// Raised when the page turns, after the device's preferred back buffer follows it and
        /// before the drawers hear of it.
        /// </summary>
        public event EventHandler<OrientationChangedEventArgs> OrientationUpdating;

        public event EventHandler Started;

        public event EventHandler Stopped;

        /// <summary>
        /// Raised each update, after the gestures and before the drawers.
        /// </summary>
        public event EventHandler<GameTimerEventArgs> Updated;

        /// <summary>
        /// Raised each draw, before the draw chain.
        /// </summary>
        public event EventHandler<GameTimerEventArgs> BeforeDraw;

        #endregion

        #region Run and stop

        /// <summary>
        /// Starts the page's timer; the first run (or page) needs GlobalXNAResource's device and
        /// content.
        /// </summary>
        public void Run()
        {
            if (IsRunning)
            {
                return;
            }
            Initialize();
            IsRunning = true;
            m_timer.Start();
            Raise(Started);
        }

        public void Stop()
        {
            if (!IsRunning)
            {
                return;
            }
            IsRunning = false;
            m_timer.Stop();
            Raise(Stopped);
        }

        /// <summary>
        /// Stops once the frame being run is drawn, then calls back; at once when not running.
        /// </summary>
        public void AsyncStop(Action callback)
        {
            if (!IsRunning)
            {
                callback();
                return;
            }
            m_stopCallback += callback;
        }

        /// <summary>
        /// Once, on the first page or run: the components are made, linked and loaded, so a page
        /// finds them as soon as it has come to the map.
        /// </summary>
        private void Initialize()
        {
            if (m_initialized)
            {
                return;
            }
            m_initialized = true;
            if (GlobalXNAResource.SpriteBatch == null)
            {
                GlobalXNAResource.SpriteBatch = new SpriteBatch(GlobalXNAResource.GraphicsDevice);
            }
            Raise(InitializingComponents);
            Raise(LoadingContent);
            DrawComponent.GetDrawer().ChainLoadContent(EventArgs.Empty);
            DrawComponent.GetDrawer().ChainDeviceAndRenderTargetUpdated();
        }

        #endregion

        #region Page

        /// <summary>
        /// The page shows the map: XNA draws over it, in the back buffer PresentationParameters
        /// asks for, and follows its orientation; the components are made on the first page.
        /// </summary>
        public void OnNavigatedTo(PhoneApplicationPage page, NavigationEventArgs e)
        {
            SharedGraphicsDeviceManager.Current.PreferredBackBufferFormat = PresentationParameters.BackBufferFormat;
            SharedGraphicsDeviceManager.Current.MultiSampleCount = PresentationParameters.MultiSampleCount;
            SharedGraphicsDeviceManager.Current.SetSharingMode(true);
            m_page = page;
            m_page.OrientationChanged += OnOrientationChanged;
            OnOrientationChanged(page, new OrientationChangedEventArgs(page.Orientation));
            Initialize();
        }

        /// <summary>
        /// The page is left: the framework stops and gives the screen back to the pages.
        /// </summary>
        public void OnNavigatedFrom(NavigationEventArgs e)
        {
            Stop();
            m_page.OrientationChanged -= OnOrientationChanged;
            m_page = null;
            SharedGraphicsDeviceManager.Current.SetSharingMode(false);
        }

        private void OnOrientationChanged(object sender, OrientationChangedEventArgs e)
        {
            SharedGraphicsDeviceManager manager = SharedGraphicsDeviceManager.Current;
            bool landscape = (e.Orientation & PageOrientation.Landscape) == PageOrientation.Landscape;
            manager.PreferredBackBufferWidth = landscape ? 800 : 480;
            manager.PreferredBackBufferHeight = landscape ? 480 : 800;
            EventHandler<OrientationChangedEventArgs> handler = OrientationUpdating;
            if (handler != null)
            {
                handler(this, e);
            }
            // Drawers have nothing to lay out before their content is loaded.
            if (m_initialized)
            {
                DrawComponent.GetDrawer().ChainDeviceAndRenderTargetUpdated();
            }
        }

        #endregion

        #region Frames

        private void OnTimerUpdate(object sender, GameTimerEventArgs e)
        {
            // The timer runs only after Run, which took the host window's device, so the touch
            // panel has a window to read.
            GestureComponent.Update(TouchPanel.GetState(), e);
            Raise(Updated, e);
            DrawComponent.GetDrawer().ChainUpdate(e);
        }

        private void OnTimerDraw(object sender, GameTimerEventArgs e)
        {
            Raise(BeforeDraw, e);
            AbstractDrawer drawer = DrawComponent.GetDrawer();
            if (drawer.ChainNeedRedraw())
            {
                GlobalXNAResource.SpriteBatch.Begin();
                drawer.ChainDraw(e);
                GlobalXNAResource.SpriteBatch.End();
            }
            else
            {
                GameTimer.SuppressFrame();
            }
            if (m_stopCallback != null)
            {
                Action callback = m_stopCallback;
                m_stopCallback = null;
                Stop();
                callback();
            }
        }

        #endregion

        private void Raise(EventHandler handler)
        {
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        private void Raise(EventHandler<GameTimerEventArgs> handler, GameTimerEventArgs e)
        {
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }
}
