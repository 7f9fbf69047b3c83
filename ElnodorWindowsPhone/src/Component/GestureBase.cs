/*
 * Binds each gesture event of AbstractGesture to a matching virtual On* method in the constructor,
 * so a subclass changes what it does with a gesture by overriding one method. Each base method
 * only calls the matching RaiseChildren* method. An override that skips the base call keeps the
 * gesture from the children, and one that calls it shares the gesture. AllReleasedNow has no
 * virtual method, so it always reaches the children.
 */
using System;

namespace Elnodor.WindowsPhone.Component
{
    /// <summary>
    /// A gesture controller that handles each gesture in a virtual On* method. The methods pass
    /// the gesture on to the children unless an override keeps it.
    /// </summary>
    public abstract class GestureBase : AbstractGesture
    {
        /// <summary>
        /// The handlers are bound once here. Because they are virtual, an override takes effect
        /// without any new subscription.
        /// </summary>
        protected GestureBase()
        {
            Tap += OnTap;
            DoubleTap += OnDoubleTap;
            Hold += OnHold;
            Holding += OnHolding;
            Pressed += OnPressed;
            Released += OnReleased;
            Flick += OnFlick;
            SoloDrag += OnSoloDrag;
            MultDrag += OnMultDrag;
            Pinch += OnPinch;
            ThreeFingersDrag += OnThreeFingersDrag;
            // Bound to a lambda rather than a virtual method, so no subclass can stop it.
            AllReleasedNow += (o, e) => RaiseChildrenAllReleasedNow(e);
        }

        /// <summary>
        /// No area of its own: the controller acts wherever its handlers decide.
        /// </summary>
        public override RectangleF ClientRectangle
        {
            // A new empty rectangle on each read; a subclass overrides this to give
            // CtrlAreaProcessor an area to test against.
            get { return new RectangleF(); }
        }

        /// <summary>
        /// Example: an override that opens a menu and returns without calling base keeps the tap
        /// from every child.
        /// </summary>
        protected virtual void OnTap(object sender, TapEventArgs e)
        {
            RaiseChildrenTap(e);
        }

        protected virtual void OnDoubleTap(object sender, DoubleTapEventArgs e)
        {
            RaiseChildrenDoubleTap(e);
        }

        protected virtual void OnHold(object sender, HoldEventArgs e)
        {
            RaiseChildrenHold(e);
        }

        /// <summary>
        /// In GestureComponent Holding repeats every 250 ms while a held finger stays down, so this
        /// runs many times per touch.
        /// </summary>
        protected virtual void OnHolding(object sender, HoldEventArgs e)
        {
            RaiseChildrenHolding(e);
        }

        protected virtual void OnPressed(object sender, PressedEventArgs e)
        {
            RaiseChildrenPressed(e);
        }

        protected virtual void OnReleased(object sender, ReleasedEventArgs e)
        {
            RaiseChildrenReleased(e);
        }

        protected virtual void OnFlick(object sender, FlickEventArgs e)
        {
            RaiseChildrenFlick(e);
        }

        protected virtual void OnSoloDrag(object sender, SoloDragEventArgs e)
        {
            RaiseChildrenSoloDrag(e);
        }

        protected virtual void OnMultDrag(object sender, MultDragEventArgs e)
        {
            RaiseChildrenMultDrag(e);
        }

        protected virtual void OnPinch(object sender, PinchEventArgs e)
        {
            RaiseChildrenPinch(e);
        }

        protected virtual void OnThreeFingersDrag(object sender, ThreeFingersDragEventArgs e)
        {
            RaiseChildrenThreeFingersDrag(e);
        }
    }
}
