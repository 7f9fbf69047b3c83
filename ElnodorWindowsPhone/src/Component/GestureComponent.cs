using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;

namespace Elnodor.WindowsPhone.Component
{
    /// <summary>
    /// The root of a page's gesture chain: turns the touch panel's fingers, frame by frame, into
    /// gestures and offers them to the controllers linked below it.
    /// </summary>
    public class GestureComponent : IGesturable
    {
        #region Constants

        /// <summary>
        /// A finger that stays this close to where it touched down has not moved.
        /// </summary>
        private const float TAP_TOLERANCE = 20f;

        /// <summary>
        /// Two taps this close in place and time make a double tap.
        /// </summary>
        private const float DOUBLE_TAP_DISTANCE = 40f;
        private static readonly TimeSpan DOUBLE_TAP_TIME = TimeSpan.FromMilliseconds(400);

        /// <summary>
        /// A still finger holds after this long, and then raises Holding at this interval.
        /// </summary>
        private static readonly TimeSpan HOLD_TIME = TimeSpan.FromSeconds(1);
        private static readonly TimeSpan HOLDING_INTERVAL = TimeSpan.FromMilliseconds(250);

        /// <summary>
        /// A drag that ends faster than this, in pixels per second, is a flick.
        /// </summary>
        private const float FLICK_SPEED = 400f;

        #endregion

        #region Fields

        private readonly _AbstractGesture m_root = new _AbstractGesture();

        // The fingers down, in the order they touched down.
        private readonly List<int> m_ids = new List<int>();
        private readonly Dictionary<int, Vector2> m_positions = new Dictionary<int, Vector2>();

        // The touch that started with the first finger.
        private Vector2 m_origin;
        private TimeSpan m_pressTime;
        private bool m_multi;
        private bool m_dragging;
        private Vector2 m_dragPosition;
        private Vector2 m_velocity;
        private bool m_held;
        private TimeSpan m_nextHolding;

        private bool m_hasTapped;
        private TimeSpan m_lastTapTime;
        private Vector2 m_lastTapPosition;

        #endregion

        public GestureComponent()
        {
            m_root.Linked = true;
        }

        /// <summary>
        /// Fingers on the screen now.
        /// </summary>
        public int FingerCount
        {
            get { return m_ids.Count; }
        }

        public AbstractGesture GetGesturController()
        {
            return m_root;
        }

        /// <summary>
        /// Takes one frame of the touch panel's state: presses, moves, then releases.
        /// </summary>
        public void Update(TouchCollection touches, GameTimerEventArgs e)
        {
            Dictionary<int, Vector2> previous = new Dictionary<int, Vector2>(m_positions);
            List<TouchLocation> released = new List<TouchLocation>();
            foreach (TouchLocation touch in touches)
            {
                switch (touch.State)
                {
                    case TouchLocationState.Pressed:
                        if (m_positions.ContainsKey(touch.Id))
                        {
                            break;
                        }
                        if (m_ids.Count == 0)
                        {
                            BeginTouch(touch.Position, e.TotalTime);
                        }
                        else
                        {
                            m_multi = true;
                        }
                        m_ids.Add(touch.Id);
                        m_positions[touch.Id] = touch.Position;
                        m_root.OfferPressed(this, new PressedEventArgs(touch.Position));
                        break;
                    case TouchLocationState.Moved:
                        if (m_positions.ContainsKey(touch.Id))
                        {
                            m_positions[touch.Id] = touch.Position;
                        }
                        break;
                    case TouchLocationState.Released:
                        if (m_positions.ContainsKey(touch.Id))
                        {
                            m_positions[touch.Id] = touch.Position;
                            released.Add(touch);
                        }
                        break;
                }
            }

            ProcessMoves(previous, released.Count == 0, e);
            ProcessHold(e.TotalTime);

            foreach (TouchLocation touch in released)
            {
                m_ids.Remove(touch.Id);
                m_positions.Remove(touch.Id);
                m_root.OfferReleased(this, new ReleasedEventArgs(touch.Position));
                if (m_ids.Count == 0)
                {
                    EndTouch(touch.Position, e.TotalTime);
                }
            }
        }

        #region Privates

        private void BeginTouch(Vector2 position, TimeSpan time)
        {
            m_origin = position;
            m_pressTime = time;
            m_multi = false;
            m_dragging = false;
            m_held = false;
            m_velocity = Vector2.Zero;
        }

        /// <summary>
        /// The fingers' moves since the last frame; a lifting finger's last step gives no speed.
        /// </summary>
        private void ProcessMoves(Dictionary<int, Vector2> previous, bool measureSpeed, GameTimerEventArgs e)
        {
            // Only fingers that were down at the last frame have moved.
            foreach (int id in m_ids)
            {
                if (!previous.ContainsKey(id))
                {
                    return;
                }
            }

            switch (m_ids.Count)
            {
                case 1:
                    Vector2 position = m_positions[m_ids[0]];
                    if (!m_dragging && (m_multi || Vector2.Distance(position, m_origin) > TAP_TOLERANCE))
                    {
                        // After a pinch the finger left drags on from where it is.
                        m_dragging = true;
                        m_dragPosition = m_multi ? previous[m_ids[0]] : m_origin;
                    }
                    if (m_dragging)
                    {
                        Vector2 delta = position - m_dragPosition;
                        if (measureSpeed && e.ElapsedTime > TimeSpan.Zero)
                        {
                            m_velocity = delta / (float)e.ElapsedTime.TotalSeconds;
                        }
                        if (delta != Vector2.Zero)
                        {
                            m_dragPosition = position;
                            m_root.OfferSoloDrag(this, new SoloDragEventArgs(delta, position, m_origin));
                        }
                    }
                    break;

                case 2:
                    Vector2 cur = m_positions[m_ids[0]];
                    Vector2 cur2 = m_positions[m_ids[1]];
                    Vector2 pre = previous[m_ids[0]];
                    Vector2 pre2 = previous[m_ids[1]];
                    if (cur == pre && cur2 == pre2)
                    {
                        break;
                    }
                    float preDistance = Vector2.Distance(pre, pre2);
                    float curDistance = Vector2.Distance(cur, cur2);
                    if (preDistance > 0 && curDistance != preDistance)
                    {
                        m_root.OfferPinch(this, new PinchEventArgs(curDistance / preDistance, cur, cur2, pre, pre2));
                    }
                    else
                    {
                        Vector2 middle = (cur + cur2) * 0.5f;
                        m_root.OfferMultDrag(this, new MultDragEventArgs(middle - (pre + pre2) * 0.5f, middle));
                    }
                    break;

                case 3:
                    Vector2 centre = Vector2.Zero;
                    Vector2 preCentre = Vector2.Zero;
                    foreach (int id in m_ids)
                    {
                        centre += m_positions[id] / 3f;
                        preCentre += previous[id] / 3f;
                    }
                    if (centre != preCentre)
                    {
                        m_root.OfferThreeFingersDrag(this, new ThreeFingersDragEventArgs(centre));
                    }
                    break;
            }
        }

        private void ProcessHold(TimeSpan time)
        {
            if (m_ids.Count == 0)
            {
                return;
            }
            Vector2 position = m_positions[m_ids[0]];
            if (!m_held && m_ids.Count == 1 && !m_multi && !m_dragging && time - m_pressTime >= HOLD_TIME)
            {
                m_held = true;
                m_nextHolding = time;
                m_root.OfferHold(this, new HoldEventArgs(position));
            }
            // Holding repeats until the last finger lifts, the first one at once.
            if (m_held && time >= m_nextHolding)
            {
                m_nextHolding += HOLDING_INTERVAL;
                m_root.OfferHolding(this, new HoldEventArgs(position));
            }
        }

        private void EndTouch(Vector2 position, TimeSpan time)
        {
            if (!m_multi && !m_dragging && !m_held)
            {
                if (m_hasTapped && time - m_lastTapTime <= DOUBLE_TAP_TIME
                    && Vector2.Distance(position, m_lastTapPosition) <= DOUBLE_TAP_DISTANCE)
                {
                    m_hasTapped = false;
                    m_root.OfferDoubleTap(this, new DoubleTapEventArgs(position));
                }
                else
                {
                    m_hasTapped = true;
                    m_lastTapTime = time;
                    m_lastTapPosition = position;
                    m_root.OfferTap(this, new TapEventArgs(position));
                }
            }
            else if (!m_multi && m_dragging && m_velocity.Length() >= FLICK_SPEED)
            {
                m_root.OfferFlick(this, new FlickEventArgs(m_velocity, position));
            }
            m_root.OfferAllReleasedNow(this, EventArgs.Empty);
        }

        #endregion

        /// <summary>
        /// Hands every gesture on to the controllers linked below the root.
        /// </summary>
        private class _AbstractGesture : GestureBase
        {
        }
    }
}
