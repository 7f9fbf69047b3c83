/*
 * Draws a zoom-in button, a zoom-out button and a map scale bar over a map, and turns touches on
 * the two buttons into the host's ZoomIn and ZoomOut events. The nested drawer paints each button
 * with a pressed or unpressed texture, chosen by the gesture handler's pressing flags, and shows a
 * scale label rebuilt from the map's MapScale each time the map raises Zoomed. The nested gesture
 * handler handles taps, presses, releases and holds that land inside the button bounds, and passes
 * other gestures on to the base handler unless a button is held down. The host's region setters
 * keep the drawer's rectangles and the gesture's bounds in step, and its Enabled setter pushes the
 * value to both parts and asks for a redraw.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using Elnodor.WindowsPhone;
using Elnodor.WindowsPhone.Component;
using System;
using System.Linq;

namespace Elnodor.LBS.Components.Control
{
    /// <summary>
    /// 广告地图控件<para/>
    /// </summary>
    public class ADMapControl : IDrawable, IGesturable
    {
        /// <summary>
        /// Draws only while Enabled is true, and only when NeedRedrawFlag is set; presses, releases
        /// and Enabled changes set the flag, and each draw clears it.
        /// </summary>
        class _AbstractDrawer : AbstractDrawer
        {
            const int ScaleTextureHeight = 64;
            const int ScaleTextureWidth = 100;

            ADMapControl m_host;
            private _AbstractGesture m_gesture;
            
            Texture2D m_zoomInUnpressTexture;
            Texture2D m_zoomOutUnpressTexture;
            Texture2D m_zoomInPressingTexture;
            Texture2D m_zoomOutPressingTexture;
            
            Texture2D m_scaleTexture;

            public Rectangle ZoomInRegion;
            public Rectangle ZoomOutRegion;
            /// <summary>
            /// Source rectangle two pixels wide taken from the pressed zoom-in texture, which
            /// OnDraw stretches across ScaleRegion to form the scale bar.
            /// </summary>
            public Rectangle ScaleOriginalTextureRegion;

            SpriteFont m_font;
            string m_strScale;
            Vector2 m_scaleOrign;
            /// <summary>
            /// Setting ScaleRegion also moves m_scalePos, the centre point the scale text is drawn
            /// around.
            /// </summary>
            Rectangle m_scaleRegion;
            Vector2 m_scalePos;

            public Rectangle ScaleRegion
            {
                get 
                {
                    return m_scaleRegion;
                }
                set 
                {
                    m_scaleRegion = value;
                    // Integer division rounds the centre down; for X = 10 and Width = 101 the text
                    // is centred at x = 60.
                    m_scalePos = new Vector2(ScaleRegion.X + ScaleRegion.Width / 2, ScaleRegion.Y + ScaleRegion.Height / 2);
                }
            }
            public bool Enabled { get; set; }    
            public bool NeedRedrawFlag { get; set; }     
            public _AbstractDrawer(ADMapControl host)
            {
                m_host = host;
                NeedRedrawFlag = true;
            }
            protected override bool NeedRedraw()
            {
                return NeedRedrawFlag;
            }
            public override void OnDeviceAndRenderTargetUpdated()
            {
                if (m_zoomInUnpressTexture == null)
                {
                    return;
                }
            }
            public override void OnLoadContent(EventArgs e)
            {
                m_zoomInUnpressTexture = Content.Load<Texture2D>("Control/Zoom/zoom.in.unpress");
                m_zoomOutUnpressTexture = Content.Load<Texture2D>("Control/Zoom/zoom.out.unpress");
                m_zoomInPressingTexture = Content.Load<Texture2D>("Control/Zoom/zoom.in.pressing");
                m_zoomOutPressingTexture = Content.Load<Texture2D>("Control/Zoom/zoom.out.pressing");
                
                // Taken here rather than in the constructor because the host creates the drawer
                // before the gesture, so m_host.m_gesture is still null while the drawer is being
                // built.
                m_gesture = m_host.m_gesture;

                ScaleOriginalTextureRegion = new Rectangle(0, 0, 2, m_zoomInPressingTexture.Height);

                m_font = Content.Load<SpriteFont>("MapScaleFont");
                
                // Keeps the scale label in step with the map; each zoom rebuilds the string and
                // its centring origin.
                m_host.m_map.Zoomed += (object o, EventArgs args) =>
                {
                    UpdateScaleString();
                };
                
                // Must run after m_font is loaded, because UpdateScaleString measures the text
                // with that font.
                UpdateScaleString();
            }
            public override void OnDraw(GameTimerEventArgs e)
            {
                if (!Enabled)
                {
                    return;
                }

                // Ends the caller's batch and starts a new one with default Begin settings, so the
                // controls are drawn in screen space however the caller set up its own batch.
                SpriteBatch.End();
                SpriteBatch.Begin();

                if (m_gesture.ZoomInPressing)
                {
                    SpriteBatch.Draw(m_zoomInPressingTexture, ZoomInRegion, Color.White);
                }
                else
                {
                    SpriteBatch.Draw(m_zoomInUnpressTexture, ZoomInRegion, Color.White);
                }

                if (m_gesture.ZoomOutPressing)
                {
                    SpriteBatch.Draw(m_zoomOutPressingTexture, ZoomOutRegion, Color.White);
                }
                else
                {
                    SpriteBatch.Draw(m_zoomOutUnpressTexture, ZoomOutRegion, Color.White);
                }

                SpriteBatch.Draw(m_zoomInPressingTexture, ScaleRegion, ScaleOriginalTextureRegion, Color.White);
                // m_scaleOrign is half the text size, so the string is centred on the middle of
                // ScaleRegion.
                SpriteBatch.DrawString(m_font, m_strScale, m_scalePos, Color.White, 0, m_scaleOrign, 1f, SpriteEffects.None, 0);

                NeedRedrawFlag = false;
            }

            private void UpdateScaleString()
            {
                // The scale is cut to an integer before it is formatted: 999.9 gives "999m", and
                // 1500 gives 1500 / 1000 = 1, so "1km".
                int iScale = (int)m_host.m_map.Screen.MapScale;

                if (iScale < 1000)
                {
                    m_strScale = iScale + "m";
                }
                else
                {
                    m_strScale = (iScale / 1000) + "km";
                }

                m_scaleOrign = m_font.MeasureString(m_strScale) / 2f;
            }
        }
        /// <summary>
        /// Handles gestures for the two buttons. OnPressed decides which button is held, OnReleased
        /// clears that state, and the other handlers either zoom or hold back base map gestures
        /// while a button is down.
        /// </summary>
        class _AbstractGesture : GestureBase
        {
            /// <summary>
            /// OnHolding counts its calls since the last press and zooms when count % 8 == 7, so a
            /// held button repeats on the 7th, 15th, 23rd call and so on.
            /// </summary>
            const int HOLDING_INTERVAL = 8;
            public bool Enabled { get; set; }
            public bool Pressing 
            {
                get;
                private set;
            }
            public bool ZoomInPressing
            {
                get;
                private set;
            }
            public bool ZoomOutPressing
            {
                get;
                private set;
            }

            /// <summary>
            /// Float copies of the drawer's button rectangles, written by the host's ZoomInRegion
            /// and ZoomOutRegion setters and used for every hit test.
            /// </summary>
            public RectangleF ZoomInBounds;
            public RectangleF ZoomOutBounds;

            ADMapControl m_host;
            Map m_map;
            Screen m_screen;
            int m_holdingCount;
            public _AbstractGesture(ADMapControl host)
            {
                m_host = host;
                m_map = m_host.m_map;
                m_screen = m_map.Screen;
            }
            #region Events Handler
            /// <summary>
            /// A tap inside a button zooms once and does not reach the base handler; a tap anywhere
            /// else, or any tap while disabled, is passed on.
            /// </summary>
            protected override void OnTap(object sender, Elnodor.WindowsPhone.Component.TapEventArgs e)
            {
                var origin = e.Position;

                if (ZoomInBounds.Contains(origin) && Enabled)
                {
                    ZoomIn();
                    return;
                }

                if (ZoomOutBounds.Contains(origin) && Enabled)
                {
                    ZoomOut();
                    return;
                }

                base.OnTap(sender, e);
            }
            /// <summary>
            /// A double tap on a button counts as a zoom as well, so tapping twice quickly zooms
            /// twice instead of reaching the base handler.
            /// </summary>
            protected override void OnDoubleTap(object sender, Elnodor.WindowsPhone.Component.DoubleTapEventArgs e)
            {
                var origin = e.Position;

                if (ZoomInBounds.Contains(origin) && Enabled)
                {
                    ZoomIn();
                    return;
                }

                if (ZoomOutBounds.Contains(origin) && Enabled)
                {
                    ZoomOut();
                    return;
                }

                base.OnDoubleTap(sender, e);
            }
            /// <summary>
            /// While a button is held down, flicks are dropped so the map does not pan under the
            /// finger.
            /// </summary>
            protected override void OnFlick(object sender, Elnodor.WindowsPhone.Component.FlickEventArgs e)
            {
                if (ZoomInPressing || ZoomOutPressing)
                {
                    return;
                }

                base.OnFlick(sender, e);
            }
            /// <summary>
            /// A hold that starts on a button is kept from the base handler only while enabled; the
            /// repeated zoom is driven by OnHolding instead.
            /// </summary>
            protected override void OnHold(object sender, Elnodor.WindowsPhone.Component.HoldEventArgs e)
            {
                var origin = e.Position;

                if (ZoomInBounds.Contains(origin) || ZoomOutBounds.Contains(origin))
                {
                    if (Enabled)
                    {
                        return;
                    }
                }

                base.OnHold(sender, e);
            }
            protected override void OnPressed(object sender, Elnodor.WindowsPhone.Component.PressedEventArgs e)
            {
                // A new press restarts the repeat count and clears both flags first, so a press
                // outside the buttons leaves neither button drawn as pressed.
                m_holdingCount = 0;
                m_host.m_drawer.NeedRedrawFlag = true;
                
                ZoomInPressing = ZoomOutPressing = false;

                var origin = e.Position;

                if (ZoomInBounds.Contains(origin) && Enabled)
                {
                    ZoomInPressing = true;
                    return;
                }

                if (ZoomOutBounds.Contains(origin) && Enabled)
                {
                    ZoomOutPressing = true;
                    return;
                }

                base.OnPressed(sender, e);
            }
            /// <summary>
            /// Both flags are cleared wherever the finger is lifted, so a finger that slid off a
            /// button still lets it go back to its unpressed texture.
            /// </summary>
            protected override void OnReleased(object sender, Elnodor.WindowsPhone.Component.ReleasedEventArgs e)
            {
                ZoomInPressing = ZoomOutPressing = false;
                m_host.m_drawer.NeedRedrawFlag = true;

                var origin = e.Position;

                if (ZoomInBounds.Contains(origin) || ZoomOutBounds.Contains(origin))
                {
                    if (Enabled)
                    {
                        return;
                    }
                }

                base.OnReleased(sender, e);
            }
            /// <summary>
            /// Dragging that starts on a button is dropped so the map does not move while the
            /// button is held.
            /// </summary>
            protected override void OnSoloDrag(object sender, Elnodor.WindowsPhone.Component.SoloDragEventArgs e)
            {
                if (ZoomInPressing || ZoomOutPressing)
                {
                    return;
                }

                base.OnSoloDrag(sender, e);
            }
            protected override void OnHolding(object sender, Elnodor.WindowsPhone.Component.HoldEventArgs e)
            {
                // When no button is held, holding events go straight to the base handler.
                if (!ZoomInPressing && !ZoomOutPressing)
                 {
                    base.OnHolding(sender, e);
                    return;
                }

                m_holdingCount++;
                
                if (m_holdingCount % HOLDING_INTERVAL != HOLDING_INTERVAL - 1)
                {
                    return;
                }

                // The position is checked again on each repeat, so a finger that has moved off the
                // button stops zooming and its holding events go to the base handler.
                var origin = e.Position;

                if (ZoomInBounds.Contains(origin) && Enabled)
                {
                    ZoomIn();
                    return;
                }

                if (ZoomOutBounds.Contains(origin) && Enabled)
                {
                    ZoomOut();
                    return;
                }

                base.OnHolding(sender, e);
            }
            #endregion
            #region Helpers
            bool Contains(Vector2 origin)
            {
                if (ZoomInBounds.Contains(origin))
                {
                    ZoomInPressing = true;
                    ZoomOutPressing = false;
                    return true;
                }

                if (ZoomOutBounds.Contains(origin))
                {
                    ZoomInPressing = false;
                    ZoomOutPressing = true;
                    return true;
                }

                return false;
            }
            #endregion
            #region Wave Zoom
            void ZoomIn()
            {
                m_host.RaiseZoomIn();
            }
            void ZoomOut()
            {
                m_host.RaiseZoomOut();
            }
            #endregion
            #region Implement interface
            /// <summary>
            /// Reports an empty client rectangle; the buttons are hit-tested against ZoomInBounds
            /// and ZoomOutBounds instead.
            /// </summary>
            public override RectangleF ClientRectangle
            {
                get { return default(RectangleF); }
            }
            #endregion
        }

        _AbstractDrawer m_drawer;
        _AbstractGesture m_gesture;
        Map m_map;
        bool m_enabled;

        /// <summary>
        /// 返回Drawer
        /// </summary>
        /// <returns></returns>
        public AbstractDrawer GetDrawer()
        {
            return m_drawer;
        }
        /// <summary>
        /// 返回手势控制器
        /// </summary>
        /// <returns></returns>
        public AbstractGesture GetGesturController()
        {
            return m_gesture;
        }
        
        /// <summary>
        /// 获取或设置是否可用
        /// </summary>
        /// <value>
        ///   <c>true</c> 可用; otherwise, <c>false</c>.
        /// </value>
        public bool Enabled
        {
            get 
            {
                return m_enabled;
            }
            set 
            {
                // m_enabled starts out false, so the constructor's Enabled = true passes this
                // check and pushes true to the drawer and the gesture.
                if (m_enabled == value)
                {
                    return;
                }

                m_gesture.Enabled = value;
                m_drawer.Enabled = value;
                // A redraw is needed so the buttons appear at once, or vanish once the drawer
                // stops drawing.
                m_drawer.NeedRedrawFlag = true;

                m_enabled = value;
            }
        }

        /// <summary>
        /// 放大按钮区域
        /// </summary>
        public Rectangle ZoomInRegion
        {
            get 
            {
                return m_drawer.ZoomInRegion;
            }
            set 
            {
                m_drawer.ZoomInRegion = value;
                // Button regions should be set through this property so the drawn button and its
                // touch area stay the same.
                m_gesture.ZoomInBounds = new RectangleF(value.X, value.Y, value.Width, value.Height);
            }
        }

        /// <summary>
        /// 缩小按钮区域
        /// </summary>
        public Rectangle ZoomOutRegion
        {
            get
            {
                return m_drawer.ZoomOutRegion;
            }
            set
            {
                m_drawer.ZoomOutRegion = value;
                m_gesture.ZoomOutBounds = new RectangleF(value.X, value.Y, value.Width, value.Height);
            }
        }

        /// <summary>
        /// 地图标尺区域
        /// </summary>
        public Rectangle ScaleRegion
        {
            get
            {
                return m_drawer.ScaleRegion;
            }
            set
            {
                // Only the drawer is updated, because the scale bar takes no touch input.
                m_drawer.ScaleRegion = value;
            }
        }

        /// <summary>
        /// 初始化一个 ADMapControl 类的新实例
        /// </summary>
        /// <param name="map">宿主地图控件</param>
        public ADMapControl(Map map)
        {
            m_map = map;
            // The drawer must be created before the gesture handler, and both must exist before
            // Enabled is set, since the setter writes to both.
            m_drawer = new _AbstractDrawer(this);
            m_gesture = new _AbstractGesture(this);
            this.Enabled = true;
        }
        #region Event
        /// <summary>
        /// 放大地图
        /// </summary>
        public event EventHandler ZoomIn;
        /// <summary>
        ///要求放大地图
        /// </summary>
        void RaiseZoomIn()
        {
            // The event is raised only when there are subscribers; with none, a button press does
            // nothing visible apart from its pressed texture.
            if (ZoomIn != null)
            {
                ZoomIn(this, EventArgs.Empty);
            }
        }
        /// <summary>
        ///缩小地图
        /// </summary>
        public event EventHandler ZoomOut;
        /// <summary>
        ///要求缩小地图
        /// </summary>
        void RaiseZoomOut()
        {
            if (ZoomOut != null)
            {
                ZoomOut(this, EventArgs.Empty);
            }
        }
        #endregion
    }
}
