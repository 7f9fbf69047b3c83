/*
 * Keeps a list of banners with at most one per Key and shows the last one set across the top of
 * the map. SetBanner, ClearBanner, the drawer and the tap handler all lock the list before
 * touching it. The setters raise m_needRedraw, which the drawer reports through NeedRedraw and
 * lowers once it has drawn. The gesture controller checks each tap against the shown banner first
 * and hands any other tap to GestureBase's OnTap.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Elnodor.WindowsPhone.Component
{
    /// <summary>
    /// 条目组件：在地图顶部显示最近设置的条目，底色半透明。Each component's banner is kept under
    /// its Key; clearing the one shown brings back the one set before it. A tap on the banner
    /// goes to it and no further.
    /// </summary>
    public class BannerComponent : IDrawable, IGesturable
    {
        /// <summary>
        /// Black at 60 percent opacity, so the map stays visible under the banner.
        /// </summary>
        private static readonly Color s_backgroundColor = Color.Black * 0.6f;

        #region Fields

        private readonly List<IBanner> m_banners = new List<IBanner>();
        private readonly RegularCameristBase m_camerist;
        private readonly _AbstractDrawer m_drawer;
        private readonly _AbstractGesture m_gesture;
        private bool m_needRedraw;

        #endregion

        public BannerComponent(RegularCameristBase camerist)
        {
            m_camerist = camerist;
            m_drawer = new _AbstractDrawer(this);
            m_gesture = new _AbstractGesture(this);
        }

        /// <summary>
        /// The banner shown: the one set last.
        /// </summary>
        private IBanner CurrentBanner
        {
            get { return m_banners.Count == 0 ? null : m_banners[m_banners.Count - 1]; }
        }

        #region Methods

        /// <summary>
        /// Shows the banner in place of its component's earlier one.
        /// </summary>
        public void SetBanner(IBanner banner)
        {
            lock (m_banners)
            {
                // Removing first moves a re-set key to the top: with banners keyed 1 then 2 shown,
                // setting a new 1 leaves [2, new 1] and shows the new 1.
                m_banners.RemoveAll(b => b.Key == banner.Key);
                m_banners.Add(banner);
                m_needRedraw = true;
            }
        }

        /// <summary>
        /// Takes the banner with the key away.
        /// </summary>
        public void ClearBanner(int key)
        {
            lock (m_banners)
            {
                // The |= keeps a redraw that is already pending. Clearing an absent key asks for
                // no redraw, and clearing the top banner shows the one below it.
                m_needRedraw |= m_banners.RemoveAll(b => b.Key == key) > 0;
            }
        }

        #endregion

        #region IDrawable

        public AbstractDrawer GetDrawer()
        {
            return m_drawer;
        }

        private class _AbstractDrawer : AbstractDrawer
        {
            private readonly BannerComponent m_host;

            public _AbstractDrawer(BannerComponent host)
            {
                m_host = host;
            }

            protected override bool NeedRedraw()
            {
                return m_host.m_needRedraw;
            }

            public override void OnDraw(GameTimerEventArgs e)
            {
                lock (m_host.m_banners)
                {
                    IBanner banner = m_host.CurrentBanner;
                    if (banner != null)
                    {
                        // The strip is the map screen's width and the banner's height, cut to
                        // whole pixels.
                        int width = m_host.m_camerist.Map.Screen.MapScreenWidth;
                        SpriteBatch.Draw(DrawComponent.Point1x1White, new Rectangle(0, 0, width, (int)banner.Height), s_backgroundColor);
                        banner.Draw(Vector2.Zero);
                    }
                    // Lowered even when no banner is left, so the frame that removes the last
                    // banner is drawn once.
                    m_host.m_needRedraw = false;
                }
            }
        }

        #endregion

        #region IGesturable

        public AbstractGesture GetGesturController()
        {
            return m_gesture;
        }

        private class _AbstractGesture : GestureBase
        {
            private readonly BannerComponent m_host;

            public _AbstractGesture(BannerComponent host)
            {
                m_host = host;
            }

            protected override void OnTap(object sender, TapEventArgs e)
            {
                IBanner banner;
                lock (m_host.m_banners)
                {
                    banner = m_host.CurrentBanner;
                }
                // The banner is read under the lock but hit outside it. Any tap above the banner's
                // lower edge stays here whatever Hit finds: a 40-pixel banner keeps taps with Y
                // from 0 to under 40 from base.OnTap.
                if (banner != null && e.Position.Y < banner.Height)
                {
                    banner.Hit(e.Position);
                    return;
                }
                base.OnTap(sender, e);
            }
        }

        #endregion
    }
}
