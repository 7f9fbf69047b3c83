/*
 * Keeps one bubble up at a time on the map and runs its life. Popup lays the bubble out and starts
 * it opening, and OnUpdate advances its timer and moves it with the map. A broken bubble is moved
 * to a closing list the next time CurrentBubble is read, and it stays there until its time runs
 * out and its textures are released. OnDraw paints closing bubbles under the current one. Taps go
 * to the current bubble first, then to the selectors in reverse order of registration.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Elnodor.WindowsPhone.Component.Bubbles
{
    /// <summary>
    /// 气泡组件：地图上同时只弹出一个气泡，由它绘制并接收点击。
    /// Components register their selectors (Register). A tap goes first to the bubble that is up;
    /// if it doesn't take it, the selectors are asked in turn, the last registered first (it lies
    /// on top); the first that takes the tap pops up the bubble it prepared. A tap no one takes
    /// closes the bubble and goes on to the gesture chain below. A bubble pops up and closes over
    /// ANIMATION_SECONDS.
    /// </summary>
    public class BubbleComponent : IDrawable, IGesturable
    {
        /// <summary>
        /// Opening and closing each last 0.15 seconds of accumulated frame time, which is about
        /// nine updates at 60 frames a second.
        /// </summary>
        private const float ANIMATION_SECONDS = 0.15f;

        #region Fields

        private readonly List<AbstractBubbleSelector> m_selectors = new List<AbstractBubbleSelector>();
        /// <summary>
        /// Broken bubbles stay here and are still drawn while they close; each is released and
        /// removed once its time runs out.
        /// </summary>
        private readonly List<BubbleBase> m_hidingBubbles = new List<BubbleBase>();
        private BubbleBase m_currentBubble;
        private readonly _AbstractDrawer m_drawer;
        private readonly _AbstractGesture m_gesture;

        #endregion

        public BubbleComponent()
        {
            // The drawer and gesture objects keep a reference back to this component so they can
            // reach its lists and current bubble.
            m_drawer = new _AbstractDrawer(this);
            m_gesture = new _AbstractGesture(this);
            BubbleColor = Color.Blue;
        }

        #region Properties

        /// <summary>
        /// 气泡颜色
        /// </summary>
        public Color BubbleColor { get; set; }

        /// <summary>
        /// The bubble up now; one that was broken is moved to the closing ones.
        /// </summary>
        private BubbleBase CurrentBubble
        {
            get
            {
                // The getter has a side effect: it moves a bubble whose status is GoingHide, or
                // any status declared after it in BubbleStatus, to the closing list. So every read
                // also hands off a bubble broken since the last read.
                if (m_currentBubble != null && m_currentBubble.BubbleStatus >= BubbleStatus.GoingHide)
                {
                    m_hidingBubbles.Add(m_currentBubble);
                    m_currentBubble = null;
                }
                return m_currentBubble;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// 注册气泡组件
        /// </summary>
        public void Register(IBubblable bubblable)
        {
            // The selector gets a back-reference that its bubbles use to raise BubbleLocation.
            // There is no duplicate check, so registering a component twice adds its selector
            // twice.
            AbstractBubbleSelector selector = bubblable.GetBubblator();
            selector.BubbleComponent = this;
            m_selectors.Add(selector);
        }

        /// <summary>
        /// 收起当前气泡
        /// </summary>
        public void BreakCurrentBubble()
        {
            BubbleBase current = CurrentBubble;
            if (current != null)
            {
                // Break moves the bubble to GoingHide, or straight to Showed from Ready; the next
                // read of CurrentBubble then moves it to the closing list.
                current.Break();
            }
        }

        /// <summary>
        /// Ends the opening and closing at once (the map stops drawing).
        /// </summary>
        public void RunOut()
        {
            // CurrentBubble is read before the loop because the getter can add to m_hidingBubbles,
            // and adding to a list inside a foreach over it throws.
            BubbleBase current = CurrentBubble;
            if (current != null && current.BubbleStatus == BubbleStatus.GoingShow)
            {
                current.BubbleStatus = BubbleStatus.Shown;
            }
            foreach (BubbleBase bubble in m_hidingBubbles)
            {
                // Closing bubbles end at once here: they are marked Showed and their textures
                // released, as happens when their time runs out in OnUpdate.
                bubble.BubbleStatus = BubbleStatus.Showed;
                bubble.Release();
            }
            m_hidingBubbles.Clear();
        }

        internal void Popup(BubbleBase bubble, bool adjustLocation)
        {
            // The old bubble is broken first so it closes rather than being dropped. Layout then
            // sets the new bubble's ranges before it can be drawn or hit.
            BreakCurrentBubble();
            bubble.Layout();
            bubble.BubbleStatus = BubbleStatus.GoingShow;
            bubble.StatusSeconds = 0;
            m_currentBubble = bubble;
            if (adjustLocation)
            {
                // This raises BubbleLocation through the bubble's selector, so it reaches
                // listeners only when the bubble's Selector and its BubbleComponent are both set.
                bubble.AdjustLocation();
            }
        }

        internal void RaiseBubbleLocation(object sender, Point location)
        {
            // Copying the delegate to a local means an unsubscribe between the null check and the
            // call cannot leave it null.
            EventHandler<GeoCoordinateEventArgs<Point>> handler = BubbleLocation;
            if (handler != null)
            {
                handler(sender, new GeoCoordinateEventArgs<Point>(location));
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// A bubble asks for the map to be moved to the geo position; sender is who asks.
        /// </summary>
        public event EventHandler<GeoCoordinateEventArgs<Point>> BubbleLocation;

        #endregion

        #region IDrawable

        public AbstractDrawer GetDrawer()
        {
            return m_drawer;
        }

        private class _AbstractDrawer : AbstractDrawer
        {
            private readonly BubbleComponent m_host;

            public _AbstractDrawer(BubbleComponent host)
            {
                m_host = host;
            }

            public override void OnLoadContent(EventArgs e)
            {
                foreach (AbstractBubbleSelector selector in m_host.m_selectors)
                {
                    selector.LoadContent();
                }
            }

            public override void OnUpdate(GameTimerEventArgs e)
            {
                float seconds = (float)e.ElapsedTime.TotalSeconds;
                BubbleBase current = m_host.CurrentBubble;
                if (current != null)
                {
                    current.StatusSeconds += seconds;
                    // Opening ends once the bubble has been up for 0.15 seconds. Follow then keeps
                    // its ranges on its geo position as the map moves.
                    if (current.BubbleStatus == BubbleStatus.GoingShow && current.StatusSeconds >= ANIMATION_SECONDS)
                    {
                        current.BubbleStatus = BubbleStatus.Shown;
                    }
                    current.Follow();
                }
                // Walking backwards lets RemoveAt drop an entry without skipping the one after it.
                for (int i = m_host.m_hidingBubbles.Count - 1; i >= 0; i--)
                {
                    BubbleBase bubble = m_host.m_hidingBubbles[i];
                    bubble.StatusSeconds += seconds;
                    if (bubble.StatusSeconds >= ANIMATION_SECONDS)
                    {
                        bubble.BubbleStatus = BubbleStatus.Showed;
                        bubble.Release();
                        m_host.m_hidingBubbles.RemoveAt(i);
                    }
                    else
                    {
                        bubble.Follow();
                    }
                }
            }

            protected override bool NeedRedraw()
            {
                // This reads the field rather than CurrentBubble, so asking whether to redraw
                // never moves a bubble to the closing list.
                return m_host.m_currentBubble != null || m_host.m_hidingBubbles.Count > 0;
            }

            public override void OnDraw(GameTimerEventArgs e)
            {
                // Closing bubbles are drawn first so the current one lies on top. CurrentBubble is
                // read only after the loop, since it may add to the list being enumerated.
                foreach (BubbleBase bubble in m_host.m_hidingBubbles)
                {
                    bubble.Draw(e, m_host.BubbleColor);
                }
                BubbleBase current = m_host.CurrentBubble;
                if (current != null)
                {
                    current.Draw(e, m_host.BubbleColor);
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
            private readonly BubbleComponent m_host;

            public _AbstractGesture(BubbleComponent host)
            {
                m_host = host;
            }

            protected override void OnTap(object sender, TapEventArgs e)
            {
                BubbleBase current = m_host.CurrentBubble;
                if (current != null)
                {
                    // The ranges are brought up to the current map position before the hit test,
                    // so a tap after the map moved is judged where the bubble now is.
                    current.Follow();
                    if (current.HitBubble(e.Position))
                    {
                        return;
                    }
                }
                // Only the first selector whose HitSelect accepts the position gets PopupPrepared;
                // the selectors after it are not asked.
                for (int i = m_host.m_selectors.Count - 1; i >= 0; i--)
                {
                    AbstractBubbleSelector selector = m_host.m_selectors[i];
                    if (selector.HitSelect(e.Position))
                    {
                        selector.PopupPrepared();
                        return;
                    }
                }
                // No one took the tap, so the bubble closes and the tap goes on to the gesture
                // chain below.
                m_host.BreakCurrentBubble();
                base.OnTap(sender, e);
            }

            protected override void OnPressed(object sender, PressedEventArgs e)
            {
                BubbleBase current = m_host.CurrentBubble;
                if (current != null)
                {
                    // Press and release only mark which part of the bubble is drawn pressed; the
                    // gesture is always passed on to the base as well.
                    current.SetPressing(e.Position, true);
                }
                base.OnPressed(sender, e);
            }

            protected override void OnReleased(object sender, ReleasedEventArgs e)
            {
                BubbleBase current = m_host.CurrentBubble;
                if (current != null)
                {
                    current.SetPressing(e.Position, false);
                }
                base.OnReleased(sender, e);
            }
        }

        #endregion
    }
}
