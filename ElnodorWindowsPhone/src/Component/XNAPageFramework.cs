using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;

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
        /// Starts the page's timer; the first run needs GlobalXNAResource's device and content.
        /// </summary>
        public void Run()
        {
            if (IsRunning)
            {
                return;
            }
            if (!m_initialized)
            {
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
