/*
 * Passes touch gestures down a tree of controllers. A parent hands a gesture to a child through
 * the child's internal Offer method, which raises the matching public event with the parent as
 * sender. The gesture moves on only if a handler of that event calls the child's own RaiseChildren
 * method, which offers the same args object to each child in the order it was linked. A gesture
 * therefore reaches a controller only when every controller above it forwarded it. Add builds the
 * tree and marks each child Linked.
 */
using System;
using System.Collections.Generic;

namespace Elnodor.WindowsPhone.Component
{
    /// <summary>
    /// A gesture controller in a page's gesture chain. Each gesture its parent passes on is raised
    /// here as an event; the controller's owner handles it and passes it on to the children with
    /// RaiseChildren*, or keeps it from them by not doing so. Every child is offered what is passed
    /// on, in the order it was linked.
    /// </summary>
    public abstract class AbstractGesture
    {
        /// <summary>
        /// Children in link order. The field is private and only Add changes it, so every
        /// RaiseChildren method walks the same list.
        /// </summary>
        private readonly List<AbstractGesture> m_children = new List<AbstractGesture>();

        /// <summary>
        /// The screen area the controller acts on.
        /// </summary>
        public abstract RectangleF ClientRectangle { get; }

        /// <summary>
        /// True for a chain's root and for every controller linked below one.
        /// </summary>
        internal bool Linked { get; set; }

        /// <summary>
        /// Marks the child Linked before storing it. There is no check for duplicates: adding one
        /// child twice offers it each forwarded gesture twice, and a child added to two parents
        /// receives gestures forwarded by either.
        /// </summary>
        internal void Add(AbstractGesture child)
        {
            child.Linked = true;
            m_children.Add(child);
        }

        #region Events

        /// <summary>
        /// Raised only by OfferTap; the sender is whatever the Offer caller passed, which for a
        /// child is its parent controller.
        /// </summary>
        public event EventHandler<TapEventArgs> Tap;

        public event EventHandler<DoubleTapEventArgs> DoubleTap;

        public event EventHandler<HoldEventArgs> Hold;

        /// <summary>
        /// Holding shares HoldEventArgs with Hold but has its own Offer and RaiseChildren pair, so
        /// forwarding one never forwards the other.
        /// </summary>
        public event EventHandler<HoldEventArgs> Holding;

        public event EventHandler<PressedEventArgs> Pressed;

        public event EventHandler<ReleasedEventArgs> Released;

        public event EventHandler<FlickEventArgs> Flick;

        public event EventHandler<SoloDragEventArgs> SoloDrag;

        public event EventHandler<MultDragEventArgs> MultDrag;

        public event EventHandler<PinchEventArgs> Pinch;

        public event EventHandler<ThreeFingersDragEventArgs> ThreeFingersDrag;

        /// <summary>
        /// The last finger left the screen. Every controller hands it on.
        /// </summary>
        public event EventHandler AllReleasedNow;

        #endregion

        #region Offered by the parent

        /// <summary>
        /// The delegate is copied to a local before the null test, so a handler removed between the
        /// test and the call cannot leave a null to invoke. With no Tap handler the gesture stops
        /// at this controller, since only a handler can forward it.
        /// </summary>
        internal void OfferTap(object sender, TapEventArgs e)
        {
            EventHandler<TapEventArgs> handler = Tap;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        internal void OfferDoubleTap(object sender, DoubleTapEventArgs e)
        {
            EventHandler<DoubleTapEventArgs> handler = DoubleTap;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        internal void OfferHold(object sender, HoldEventArgs e)
        {
            EventHandler<HoldEventArgs> handler = Hold;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        internal void OfferHolding(object sender, HoldEventArgs e)
        {
            EventHandler<HoldEventArgs> handler = Holding;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        internal void OfferPressed(object sender, PressedEventArgs e)
        {
            EventHandler<PressedEventArgs> handler = Pressed;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        internal void OfferReleased(object sender, ReleasedEventArgs e)
        {
            EventHandler<ReleasedEventArgs> handler = Released;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        internal void OfferFlick(object sender, FlickEventArgs e)
        {
            EventHandler<FlickEventArgs> handler = Flick;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        internal void OfferSoloDrag(object sender, SoloDragEventArgs e)
        {
            EventHandler<SoloDragEventArgs> handler = SoloDrag;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        internal void OfferMultDrag(object sender, MultDragEventArgs e)
        {
            EventHandler<MultDragEventArgs> handler = MultDrag;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        internal void OfferPinch(object sender, PinchEventArgs e)
        {
            EventHandler<PinchEventArgs> handler = Pinch;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        internal void OfferThreeFingersDrag(object sender, ThreeFingersDragEventArgs e)
        {
            EventHandler<ThreeFingersDragEventArgs> handler = ThreeFingersDrag;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        /// <summary>
        /// As with the other Offer methods, the release goes further only if an AllReleasedNow
        /// handler calls RaiseChildrenAllReleasedNow; without one the children never hear of it.
        /// </summary>
        internal void OfferAllReleasedNow(object sender, EventArgs e)
        {
            EventHandler handler = AllReleasedNow;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        #endregion

        #region Passed on to the children

        /// <summary>
        /// Loops over a snapshot of the children, so a handler that links a new child during
        /// dispatch does not make the loop throw for a changed list; a child linked that way first
        /// sees the next gesture. The sender passed on is this controller, not the one that offered
        /// the gesture here, and every child gets the same args instance.
        /// </summary>
        public void RaiseChildrenTap(TapEventArgs e)
        {
            foreach (AbstractGesture child in m_children.ToArray())
            {
                child.OfferTap(this, e);
            }
        }

        public void RaiseChildrenDoubleTap(DoubleTapEventArgs e)
        {
            foreach (AbstractGesture child in m_children.ToArray())
            {
                child.OfferDoubleTap(this, e);
            }
        }

        public void RaiseChildrenHold(HoldEventArgs e)
        {
            foreach (AbstractGesture child in m_children.ToArray())
            {
                child.OfferHold(this, e);
            }
        }

        public void RaiseChildrenHolding(HoldEventArgs e)
        {
            foreach (AbstractGesture child in m_children.ToArray())
            {
                child.OfferHolding(this, e);
            }
        }

        public void RaiseChildrenPressed(PressedEventArgs e)
        {
            foreach (AbstractGesture child in m_children.ToArray())
            {
                child.OfferPressed(this, e);
            }
        }

        public void RaiseChildrenReleased(ReleasedEventArgs e)
        {
            foreach (AbstractGesture child in m_children.ToArray())
            {
                child.OfferReleased(this, e);
            }
        }

        public void RaiseChildrenFlick(FlickEventArgs e)
        {
            foreach (AbstractGesture child in m_children.ToArray())
            {
                child.OfferFlick(this, e);
            }
        }

        public void RaiseChildrenSoloDrag(SoloDragEventArgs e)
        {
            foreach (AbstractGesture child in m_children.ToArray())
            {
                child.OfferSoloDrag(this, e);
            }
        }

        public void RaiseChildrenMultDrag(MultDragEventArgs e)
        {
            foreach (AbstractGesture child in m_children.ToArray())
            {
                child.OfferMultDrag(this, e);
            }
        }

        /// <summary>
        /// Uses the same snapshot walk as RaiseChildrenTap; a child with no Pinch handler stops the
        /// pinch for its own subtree only.
        /// </summary>
        public void RaiseChildrenPinch(PinchEventArgs e)
        {
            foreach (AbstractGesture child in m_children.ToArray())
            {
                child.OfferPinch(this, e);
            }
        }

        public void RaiseChildrenThreeFingersDrag(ThreeFingersDragEventArgs e)
        {
            foreach (AbstractGesture child in m_children.ToArray())
            {
                child.OfferThreeFingersDrag(this, e);
            }
        }

        /// <summary>
        /// Internal, unlike the other RaiseChildren methods, so only code in this assembly can
        /// forward the all-released notice.
        /// </summary>
        internal void RaiseChildrenAllReleasedNow(EventArgs e)
        {
            foreach (AbstractGesture child in m_children.ToArray())
            {
                child.OfferAllReleasedNow(this, e);
            }
        }

        #endregion
    }
}
