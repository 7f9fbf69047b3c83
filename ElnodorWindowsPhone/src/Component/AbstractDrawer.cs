using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Elnodor.WindowsPhone.Component
{
    /// <summary>
    /// A drawer in a page's draw chain. The page framework loads its content once, updates it each
    /// frame and, when some drawer of the chain needs a redraw, draws it after its parent and before
    /// its own children, with the shared SpriteBatch begun (a drawer that ends it begins it again).
    /// </summary>
    public abstract class AbstractDrawer
    {
        private readonly List<AbstractDrawer> m_children = new List<AbstractDrawer>();

        /// <summary>
        /// True for a chain's root and for every drawer linked below one.
        /// </summary>
        internal bool Linked { get; set; }

        protected SpriteBatch SpriteBatch
        {
            get { return GlobalXNAResource.SpriteBatch; }
        }

        protected GraphicsDevice GraphicsDevice
        {
            get { return GlobalXNAResource.GraphicsDevice; }
        }

        protected ContentManager Content
        {
            get { return GlobalXNAResource.Content; }
        }

        /// <summary>
        /// A render target of the viewport's size on the shared device.
        /// </summary>
        protected RenderTarget2D GenerateRenderTarget2D(Viewport viewport)
        {
            return new RenderTarget2D(GraphicsDevice, viewport.Width, viewport.Height);
        }

        public virtual void OnLoadContent(EventArgs e)
        {
        }

        public virtual void OnUpdate(GameTimerEventArgs e)
        {
        }

        public virtual void OnDraw(GameTimerEventArgs e)
        {
        }

        /// <summary>
        /// Called after content is loaded and whenever the device's back buffer changes (page
        /// orientation).
        /// </summary>
        public virtual void OnDeviceAndRenderTargetUpdated()
        {
        }

        /// <summary>
        /// Whether this drawer's picture changed since it was last drawn.
        /// </summary>
        protected abstract bool NeedRedraw();

        #region Chain

        internal void Add(AbstractDrawer child)
        {
            child.Linked = true;
            m_children.Add(child);
        }

        internal bool ChainNeedRedraw()
        {
            if (NeedRedraw())
            {
                return true;
            }
            foreach (AbstractDrawer child in m_children)
            {
                if (child.ChainNeedRedraw())
                {
                    return true;
                }
            }
            return false;
        }

        internal void ChainLoadContent(EventArgs e)
        {
            OnLoadContent(e);
            foreach (AbstractDrawer child in m_children)
            {
                child.ChainLoadContent(e);
            }
        }

        internal void ChainUpdate(GameTimerEventArgs e)
        {
            OnUpdate(e);
            foreach (AbstractDrawer child in m_children)
            {
                child.ChainUpdate(e);
            }
        }

        internal void ChainDraw(GameTimerEventArgs e)
        {
            OnDraw(e);
            foreach (AbstractDrawer child in m_children)
            {
                child.ChainDraw(e);
            }
        }

        internal void ChainDeviceAndRenderTargetUpdated()
        {
            OnDeviceAndRenderTargetUpdated();
            foreach (AbstractDrawer child in m_children)
            {
                child.ChainDeviceAndRenderTargetUpdated();
            }
        }

        #endregion
    }
}
