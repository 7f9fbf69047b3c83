/*
 * Wraps one AbstractGesture and re-raises its gestures on events of the same names, dropping each
 * one whose test point lies outside the controller's ClientRectangle. The rectangle is read anew
 * at every gesture, so a controller that moves or resizes needs no new wiring.
 */
using System;
using Microsoft.Xna.Framework;

namespace Elnodor.WindowsPhone.Component
{
    /// <summary>
    /// Raises the gestures offered to a controller that fall in its ClientRectangle: a drag by
    /// where it started, a pinch by its fingers' midpoint, the others by their position. The last
    /// finger's release always comes through.
    /// </summary>
    public class CtrlAreaProcessor
    {
        private readonly AbstractGesture m_gesture;

        public CtrlAreaProcessor(AbstractGesture gesture)
        {
            m_gesture = gesture;
            // Subscribing here ties the processor to this one gesture controller for its whole
            // life. Each lambda only picks the point that stands for its gesture.
            gesture.Tap += (o, e) => Raise(Tap, o, e, e.Position);
            gesture.DoubleTap += (o, e) => Raise(DoubleTap, o, e, e.Position);
            gesture.Hold += (o, e) => Raise(Hold, o, e, e.Position);
            gesture.Pressed += (o, e) => Raise(Pressed, o, e, e.Position);
            gesture.Flick += (o, e) => Raise(Flick, o, e, e.Position);
            // Testing the start point means a drag begun inside keeps raising after the finger
            // leaves the rectangle, and a drag begun outside never raises.
            gesture.SoloDrag += (o, e) => Raise(SoloDrag, o, e, e.OriginPosition);
            gesture.MultDrag += (o, e) => Raise(MultDrag, o, e, e.Position);
            // Example: fingers at (0,0) and (100,40) are tested at (50,20).
            gesture.Pinch += (o, e) => Raise(Pinch, o, e, (e.CurPosition + e.CurPosition2) * 0.5f);
            gesture.ThreeFingersDrag += (o, e) => Raise(ThreeFingersDrag, o, e, e.Position);
            // With no area test, listeners always learn the touch ended and can reset what they
            // kept from it.
            gesture.AllReleasedNow += (o, e) =>
            {
                EventHandler handler = AllReleasedNow;
                if (handler != null)
                {
                    handler(o, e);
                }
            };
        }

        public event EventHandler<TapEventArgs> Tap;

        public event EventHandler<DoubleTapEventArgs> DoubleTap;

        public event EventHandler<HoldEventArgs> Hold;

        public event EventHandler<PressedEventArgs> Pressed;

        public event EventHandler<FlickEventArgs> Flick;

        public event EventHandler<SoloDragEventArgs> SoloDrag;

        public event EventHandler<MultDragEventArgs> MultDrag;

        public event EventHandler<PinchEventArgs> Pinch;

        public event EventHandler<ThreeFingersDragEventArgs> ThreeFingersDrag;

        public event EventHandler AllReleasedNow;

        private void Raise<T>(EventHandler<T> handler, object sender, T e, Vector2 position) where T : EventArgs
        {
            // The handler is checked first, so ClientRectangle is not read when nobody listens.
            if (handler != null && m_gesture.ClientRectangle.Contains(position))
            {
                handler(sender, e);
            }
        }
    }
}
