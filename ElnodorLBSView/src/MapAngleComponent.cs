/*
 * Puts a reset-angle button on the map. A drawer paints its texture near the top-right corner, and
 * a gesture handler claims touches inside its rectangle while passing the rest on to child
 * handlers. A tap or double tap on the button raises ResetAngle and then calls the map's
 * ResetAngle. The two nested classes share state through the host: the drawer computes the button
 * rectangle and pushes it to the gesture through Bounds, and it reads the gesture's ResetPressing
 * to choose a texture. Enabled switches both halves together; while it is off, the gesture
 * forwards every event untouched and the drawer paints nothing.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Elnodor.WindowsPhone;
using Elnodor.WindowsPhone.Component;
using System;

namespace Elnodor.LBS.View
{
    public class MapAngleComponent : IDrawable, IGesturable
    {
        private Elnodor.WindowsPhone.Map m_map;

        /// <summary>
        /// 控件在整个屏幕上的客户区大小
        /// </summary>
        private Microsoft.Xna.Framework.Rectangle m_bounds;

        /// <summary>
        /// 控件在整个屏幕上的客户区大小
        /// </summary>
        private Microsoft.Xna.Framework.Rectangle Bounds
        {
            // Besides storing the rectangle, this hands it to the gesture as its hit area,
            // converted to RectangleF.
            set
            {
                m_bounds = value;
                m_gesture.SetBounds(new Elnodor.WindowsPhone.RectangleF(value.Left, value.Top, value.Width, value.Height));
            }
        }

        private bool m_enabled;


        public bool Enabled
        {
            get { return m_enabled; }
            set
            {
                // Only a real change touches the parts; a change also marks the drawer for redraw
                // so the button appears or disappears on the next pass.
                if (m_enabled != value)
                {
                    m_gesture.Enabled = value;
                    m_drawer.Enabled = value;
                    m_drawer.NeedRedrawFlag = true;
                    m_enabled = value;
                }
            }
        }

        public MapAngleComponent(Elnodor.WindowsPhone.Map map)
        {
            m_map = map;

            // The drawer is created while m_gesture is still null, which is why it fetches the
            // gesture from the host in OnLoadContent; m_map must already be set because the
            // gesture constructor reads it.
            m_drawer = new _AbstractDrawer(this);
            m_gesture = new _AbstractGesture(this);
        }

        private void Reset()
        {
            // Raised before the map angle itself is reset, as ordered by the gesture's Reset.
            if (null != ResetAngle)
                ResetAngle(this, EventArgs.Empty);
        }

        public event EventHandler ResetAngle;

        public AbstractDrawer GetDrawer()
        {
            return m_drawer;
        }

        public AbstractGesture GetGesturController()
        {
            return m_gesture;
        }

        #region _AbstractDrawer

        private class _AbstractDrawer : AbstractDrawer
        {
            private MapAngleComponent m_host;
            private _AbstractGesture m_gesture;

            private Microsoft.Xna.Framework.Graphics.Texture2D m_texture;
            private Microsoft.Xna.Framework.Graphics.Texture2D m_resetTexture;

            private Microsoft.Xna.Framework.Rectangle m_unpressedBounds;
            private Microsoft.Xna.Framework.Rectangle m_pressingbounds;

            public bool Enabled { get; set; }

            public bool NeedRedrawFlag { get; set; }

            public _AbstractDrawer(MapAngleComponent host)
            {
                m_host = host;
                NeedRedrawFlag = true;
            }

            /// <summary>
            /// Redraw is requested until a draw made while enabled clears the flag.
            /// </summary>
            protected override bool NeedRedraw()
            {
                return NeedRedrawFlag;
            }

            public override void OnDeviceAndRenderTargetUpdated()
            {
                // UpdateBounds reads the texture size, so nothing is done before content is
                // loaded.
                if (null == m_texture)
                    return;

                UpdateBounds();
            }

            public override void OnLoadContent(EventArgs e)
            {
                    // Both textures are loaded from the same asset, so the pressed and unpressed
                    // looks match.
                    m_texture = Content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("Control/Btn.Angle");
                    m_resetTexture = Content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("Control/Btn.Angle");
                
                m_gesture = m_host.m_gesture;

                UpdateBounds();
            }

            public override void OnDraw(Microsoft.Xna.Framework.GameTimerEventArgs e)
            {
                if (Enabled)
                {
                    // Ends the caller's batch and starts one with default settings, so the button
                    // is drawn in screen coordinates without any transform the caller used.
                    SpriteBatch.End();
                    SpriteBatch.Begin();

                    // Both branches draw into the unpressed rectangle; only the texture choice
                    // depends on the press state.
                    if (m_gesture.ResetPressing)
                    {
                        SpriteBatch.Draw(m_resetTexture, m_unpressedBounds, Microsoft.Xna.Framework.Color.White);
                    }
                    else
                    {
                        SpriteBatch.Draw(m_texture, m_unpressedBounds, Microsoft.Xna.Framework.Color.White);
                    }
                    NeedRedrawFlag = false;
                }
            }

            /// <summary>
            /// 更新客户区
            /// </summary>
            private void UpdateBounds()
            {
                float screenWidth = m_host.m_map.Screen.MapScreenWidth;
                float screenHeight = m_host.m_map.Screen.MapScreenHeight;

                // Example: a screen width of 480 and a 64 by 64 texture give left 480-64-80 = 336
                // and top 30+64 = 94, so the button is (336, 94, 64, 64) and the pressing
                // rectangle is (338, 96, 60, 60).
                const int SCALE_BTN_BOTTOM_INTERVAL = 30;
                int top = SCALE_BTN_BOTTOM_INTERVAL + m_texture.Height;
                float left = screenWidth - m_texture.Width - 80;
                // Assigning Bounds also updates the gesture's hit area, which keeps drawing and
                // hit testing aligned.
                m_host.Bounds = m_unpressedBounds = new Rectangle((int)left, top,
                    m_texture.Width, m_texture.Height);
                m_pressingbounds = m_unpressedBounds;
                m_pressingbounds.X += 2;
                m_pressingbounds.Y += 2;
                m_pressingbounds.Width -= 4;
                m_pressingbounds.Height -= 4;
            }
        }

        #endregion _AbstractDrawer

        #region _AbstractGesture

        /// <summary>
        /// Each handler forwards its event to the children when disabled; when enabled, events
        /// landing on the button are consumed and the rest are forwarded.
        /// </summary>
        private class _AbstractGesture : GestureBase
        {
            public bool Enabled { get; set; }
            public bool ResetPressing { get; private set; }

            private MapAngleComponent m_host;
            private Elnodor.WindowsPhone.Map m_map;
            private Elnodor.WindowsPhone.Screen m_screen;
            private Elnodor.WindowsPhone.RectangleF m_resetBounds;

            public _AbstractGesture(MapAngleComponent host)
            {
                m_host = host;
                m_map = m_host.m_map;
                m_screen = m_map.Screen;
            }

            protected override void OnReleased(object sender, Elnodor.WindowsPhone.Component.ReleasedEventArgs e)
            {
                // A release always clears the pressed state and is always forwarded, even when it
                // is inside the button.
                ResetPressing = false;
                RaiseChildrenReleased(e);
            }

            protected override void OnDoubleTap(object sender, Elnodor.WindowsPhone.Component.DoubleTapEventArgs e)
            {
                if (!Enabled)
                {
                    RaiseChildrenDoubleTap(e);
                    return;
                }

                ResetPressing = false;
                // A double tap on the button resets the angle and is not forwarded.
                if (m_resetBounds.Contains(e.Position))
                {
                    Reset();
                    return;
                }

                RaiseChildrenDoubleTap(e);
            }

            protected override void OnFlick(object sender, Elnodor.WindowsPhone.Component.FlickEventArgs e)
            {
                if (!Enabled)
                {
                    RaiseChildrenFlick(e);
                    return;
                }

                ResetPressing = false;
                // Contains may set ResetPressing back to true just after it was cleared, and a
                // flick at the button is swallowed.
                if (Contains(e.Position))
                {
                    return;
                }

                RaiseChildrenFlick(e);
            }

            protected override void OnHold(object sender, Elnodor.WindowsPhone.Component.HoldEventArgs e)
            {
                if (!Enabled)
                {
                    RaiseChildrenHold(e);
                    return;
                }

                // A hold on the button is consumed without changing ResetPressing.
                if (m_resetBounds.Contains(e.Position))
                {
                    return;
                }

                RaiseChildrenHold(e);
            }

            protected override void OnPressed(object sender, Elnodor.WindowsPhone.Component.PressedEventArgs e)
            {
                if (!Enabled)
                {
                    RaiseChildrenPressed(e);
                    return;
                }

                // A press on the button marks it pressed through Contains and is consumed.
                if (Contains(e.Position))
                {
                    return;
                }

                RaiseChildrenPressed(e);
            }

            protected override void OnSoloDrag(object sender, Elnodor.WindowsPhone.Component.SoloDragEventArgs e)
            {
                if (!Enabled)
                {
                    RaiseChildrenSoloDrag(e);
                    return;
                }

                // Judged by where the drag started: a drag that begins on the button keeps it
                // pressed and is swallowed even after the finger leaves it, while any other drag
                // clears the state and goes to the children.
                if (!Contains(e.OriginPosition))
                {
                    ResetPressing = false;
                }
                else
                {
                    return;
                }

                RaiseChildrenSoloDrag(e);
            }

            protected override void OnTap(object sender, Elnodor.WindowsPhone.Component.TapEventArgs e)
            {
                if (!Enabled)
                {
                    RaiseChildrenTap(e);
                    return;
                }

                // Cleared first so the button shows as released after the tap, whether or not the
                // tap hit it.
                ResetPressing = false;
                if (m_resetBounds.Contains(e.Position))
                {
                    Reset();
                    return;
                }

                RaiseChildrenTap(e);
            }

            /// <summary>
            /// Not a pure test: a hit also sets ResetPressing to true.
            /// </summary>
            private bool Contains(Vector2 origin)
            {
                if (m_resetBounds.Contains(origin))
                {
                    ResetPressing = true;
                    return true;
                }

                return false;
            }

            private void Reset()
            {
                // Subscribers to ResetAngle are notified before the map resets its own angle.
                m_host.Reset();
                m_host.m_map.ResetAngle();
            }

            public void SetBounds(RectangleF resetBounds)
            {
                m_resetBounds = resetBounds;
            }

            /// <summary>
            /// The hit area reported to the gesture framework is the button rectangle set through
            /// SetBounds.
            /// </summary>
            public override RectangleF ClientRectangle
            {
                get { return m_resetBounds; }
            }
        }
        #endregion _AbstractGesture

        private _AbstractDrawer m_drawer;
        private _AbstractGesture m_gesture;
    }
}
