/*
 * Abstract drawable, gesture-aware button that draws whichever registered item is currently
 * activated inside a rectangular region. Items are registered once, and when one activates, the
 * previously activated item is told to deactivate before the reference moves to the new one. The
 * nested gesture handler claims touches that land inside ButtonRegion while enabled, and it keeps
 * a pressed flag that drawing uses to choose pressed or unpressed art. Everything else is passed
 * on to the base handler. Drawing, redraw checks and taps all go through the activated item, so an
 * item must have been activated before any of them run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Elnodor.WindowsPhone;
using Elnodor.WindowsPhone.Component;
using Microsoft.Xna.Framework;


namespace Elnodor.LBS.Components
{
    public abstract class SimpleDGComponent : AbstractDrawer, IDrawable, IGesturable
    {
        public Rectangle ButtonRegion
        {
            get { return m_buttonRegion; }
            // Setting the region triggers UpdateButtonRegion so subclasses can react to the new
            // bounds.
            set { m_buttonRegion = value; UpdateButtonRegion(); }
        }

        public bool Enabled
        {
            // Enabled is stored on the gesture handler, so it controls both drawing and whether
            // touches inside the region are claimed.
            get {  return m_gesture.Enabled; }
            set {  m_gesture.Enabled = value; }
        }

        Rectangle m_buttonRegion;

        protected List<SimpleDGItem> m_lstItems = new List<SimpleDGItem>();
        protected SimpleDGItem m_activatedItem;

        public SimpleDGComponent()
        {
            // The gesture handler must exist before Enabled is set below, because that property
            // writes through to it.
            m_gesture = new _AbstractGesture(this);

            this.Enabled = true;
        }

        public void Register(SimpleDGItem item)
        {
            m_lstItems.Add(item);
            // Registering the same item twice adds it twice and subscribes its Activated event
            // twice.
            item.Activated += this.OnItemActivated;
        }

        private void OnItemActivated(object sender, EventArgs e)
        {
            // If the already active item activates again, it is first deactivated and then kept as
            // the active item. A sender that is not a SimpleDGItem leaves the reference null.
            if (m_activatedItem != null)
                m_activatedItem.Deactivated();
            m_activatedItem = sender as SimpleDGItem;
        }

        protected virtual void UpdateButtonRegion()
        {
        }

        protected event EventHandler Tap;

        private void RaiseTap()
        {
            // The active item handles the tap first, then Tap subscribers are notified.
            m_activatedItem.OnTap();

            if ( Tap != null )
                Tap( this, EventArgs.Empty );
        }

        protected override bool NeedRedraw()
        {
            // Whether to redraw is decided by the active item alone.
            return m_activatedItem.NeedRedraw();
        }

        public override void OnLoadContent(EventArgs e)
        {
            foreach (var item in m_lstItems)
                item.OnLoadContent(e);
        }

        public override void OnDraw(Microsoft.Xna.Framework.GameTimerEventArgs e)
        {
            // A disabled component draws nothing.
            if (!Enabled) return;

            // PressedFlags stays true from a press inside the enabled region until the next
            // release.
            if (m_gesture.PressedFlags)
                OnDrawPress(e);
            else
                OnDrawUnpress(e);
        }

        protected virtual void OnDrawUnpress(GameTimerEventArgs e)
        {
            m_activatedItem.OnDrawUnpress(e, this.ButtonRegion);
        }

        protected virtual void OnDrawPress(GameTimerEventArgs e)
        {
            m_activatedItem.OnDrawPress(e, this.ButtonRegion);
        }

        #region IDrawable Members

        public AbstractDrawer GetDrawer() { return this; }

        #endregion

        #region IGesturable Members

        public AbstractGesture GetGesturController()
        {
            return m_gesture;
        }


        public class _AbstractGesture : GestureBase
        {
            SimpleDGComponent m_host;
            bool m_bPressed;
            public bool Enabled { get; set; }
            public bool PressedFlags { get { return m_bPressed; } }

            public _AbstractGesture(SimpleDGComponent host)
            {
                m_host = host;
            }

            protected override void OnTap(object sender, TapEventArgs e)
            {
                // Touch positions are truncated to whole pixels before the region test.
                Point pos = new Point((int)e.Position.X, (int)e.Position.Y);
                // An enabled tap inside the region is consumed as a button tap and is not
                // forwarded to the base handler.
                if (m_host.ButtonRegion.Contains(pos) && Enabled)
                {
                    m_host.RaiseTap();
                }
                else
                {
                    base.OnTap(sender, e);
                }
            }

            protected override void OnDoubleTap(object sender, DoubleTapEventArgs e)
            {
                Point pos = new Point((int)e.Position.X, (int)e.Position.Y);
                // Double taps inside the enabled region are swallowed with no action.
                if (!m_host.ButtonRegion.Contains(pos) || !Enabled)
                {
                    base.OnDoubleTap(sender, e);
                }
            }

            protected override void OnFlick(object sender, FlickEventArgs e)
            {
                // While the button is held, flicks are dropped instead of reaching the base
                // handler.
                if (!m_bPressed)
                    base.OnFlick(sender, e);
            }

            protected override void OnHold(object sender, HoldEventArgs e)
            {
                Point pos = new Point((int)e.Position.X, (int)e.Position.Y);
                if (!m_host.ButtonRegion.Contains(pos) || !Enabled)
                {
                    base.OnHold(sender, e);
                }
            }

            protected override void OnPressed(object sender, PressedEventArgs e)
            {
                // The flag is cleared first, so a press outside the region ends any earlier
                // pressed state.
                m_bPressed = false;
                Point pos = new Point((int)e.Position.X, (int)e.Position.Y);
                if (m_host.ButtonRegion.Contains(pos) && Enabled)
                {
                    m_bPressed = true;
                }
                else
                {
                    base.OnPressed(sender, e);
                }
            }

            protected override void OnReleased(object sender, ReleasedEventArgs e)
            {
                // Every release clears the pressed flag. Only releases outside the region, or any
                // release while disabled, reach the base handler.
                m_bPressed = false;
                Point pos = new Point((int)e.Position.X, (int)e.Position.Y);
                if (!m_host.ButtonRegion.Contains(pos) || !Enabled)
                {
                    base.OnReleased(sender, e);
                }
            }

            protected override void OnSoloDrag(object sender, SoloDragEventArgs e)
            {
                // Drags are held back from the base handler for as long as a button press lasts.
                if (!m_bPressed)
                    base.OnSoloDrag(sender, e);
            }

            public override RectangleF ClientRectangle
            {
                get { throw new NotImplementedException(); }
            }

            /// <summary>
            /// Public wrappers let outside code feed gestures into the protected handlers, with the
            /// same region and enabled checks.
            /// </summary>
            public void TapButton(object sender, TapEventArgs e) { OnTap(sender, e); }
            public void DoubleTapButton(object sender, DoubleTapEventArgs e) { OnDoubleTap(sender, e); }
            public void FlickButton(object sender, FlickEventArgs e) { OnFlick(sender, e); }
            public void HoldButton(object sender, HoldEventArgs e) { OnHold(sender, e); }
            public void PressButton(object sender, PressedEventArgs e) { OnPressed(sender, e); }
            public void ReleaseButton(object sender, ReleasedEventArgs e) { OnReleased(sender, e); }
        }
        #endregion

        protected _AbstractGesture m_gesture;
    }
}
