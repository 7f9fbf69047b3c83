/*
 * A zoom button for the map. Its rectangle is split into a zoom-out left half and a zoom-in right
 * half. The nested gesture handler hit-tests touch input against those halves. It consumes hits
 * and raises the host's ZoomIn or ZoomOut events, and passes every other touch to child gestures.
 * The nested drawer draws one of three textures, depending on which half is pressed, and redraws
 * only when flagged or when that pressed state changes. The Enabled setter switches both helpers
 * together. ButtonRegion must be set before the halves or the drawing bounds hold anything.
 */
using System;
using System.Linq;
using Elnodor.WindowsPhone;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Elnodor.WindowsPhone.Component;

namespace Elnodor.LBS.View
{
    /// <summary>
    /// 地图控件。
    /// </summary>
    public class MapControlComponent : IDrawable, IGesturable
    {
        /// <summary>
        /// Draws the button image over the whole region, reading the pressed state kept by the
        /// host's gesture handler.
        /// </summary>
        class _AbstractDrawer : AbstractDrawer
        {
            private MapControlComponent m_host;

            private _AbstractGesture m_gesture;

            private Texture2D m_texture;
            private Texture2D m_zoomInTexture;
            private Texture2D m_zoomOutTexture;

            /// <summary>
            /// Set by the host's ButtonRegion setter. The entire region is drawn with a single
            /// texture.
            /// </summary>
            public Rectangle m_bounds;

            /// <summary>
            /// The pressed state at the last OnDraw call, compared with the live gesture state to
            /// detect a change.
            /// </summary>
            private Boolean m_drawnZoomIn;
            private Boolean m_drawnZoomOut;


            public Boolean Enabled
            {
                get;
                set;
            }

            public Boolean NeedRedrawFlag
            {
                get;
                set;
            }

            
            public _AbstractDrawer(MapControlComponent host)
            {
                m_host = host;

                // Starts true so the first frame draws the button.
                this.NeedRedrawFlag = true;
            }

            /// <summary>
            /// Before OnLoadContent the gesture is still null, so only the flag can request a
            /// redraw. After that, pressing or releasing a half also triggers a redraw.
            /// </summary>
            protected override Boolean NeedRedraw()
            {
                return this.NeedRedrawFlag
                    || (m_gesture != null
                        && (m_gesture.ZoomInPressing != m_drawnZoomIn || m_gesture.ZoomOutPressing != m_drawnZoomOut));
            }

            public override void OnLoadContent(EventArgs e)
            {
                m_texture = Content.Load<Texture2D>("Control/Btn.Zoom");
                m_zoomInTexture = Content.Load<Texture2D>("Control/Btn.ZoomIn");
                m_zoomOutTexture = Content.Load<Texture2D>("Control/Btn.ZoomOut");

                // Copied here rather than in the constructor, because the host creates the drawer
                // before it creates the gesture.
                m_gesture = m_host.m_gesture;
            }

            public override void OnDraw(GameTimerEventArgs e)
            {
                // Recorded even when disabled, so a pressed-state change does not keep requesting
                // redraws while nothing is drawn.
                m_drawnZoomIn = m_gesture.ZoomInPressing;
                m_drawnZoomOut = m_gesture.ZoomOutPressing;

                if (this.Enabled)
                {
                    // Restarts the sprite batch with the default Begin settings before drawing the
                    // button.
                    SpriteBatch.End();
                    SpriteBatch.Begin();


                    // Zoom-in wins if both flags were set, although Contains only ever sets one.
                    if (m_gesture.ZoomInPressing)
                    {
                        SpriteBatch.Draw(m_zoomInTexture, m_bounds, Color.White);
                    }
                    else if (m_gesture.ZoomOutPressing)
                    {
                        SpriteBatch.Draw(m_zoomOutTexture, m_bounds, Color.White);
                    }
                    else
                    {
                        SpriteBatch.Draw(m_texture, m_bounds, Color.White);
                    }


                    // Nothing is drawn again until NeedRedrawFlag is set, which the Enabled setter
                    // does, or until the pressed half changes.
                    this.NeedRedrawFlag = false;
                }
            }
        }

        private _AbstractDrawer m_drawer;

        public AbstractDrawer GetDrawer()
        {
            return this.m_drawer;
        }

        /// <summary>
        /// 获取或设置视图的启用状态。
        /// </summary>
        /// <remarks>
        /// 更改视图的启用状态也会更改它关联的绘制器和手势。
        /// </remarks>
        public Boolean Enabled
        {
            get
            {
                return m_enabled;
            }
            set
            {
                // The constructor assigns true while m_enabled is still false. That guarantees
                // this block runs once, so the gesture and the drawer start out enabled.
                if (m_enabled != value)
                {
                    // 手势
                    m_gesture.Enabled = value;

                    // 绘制
                    m_drawer.Enabled = value;
                    m_drawer.NeedRedrawFlag = true;

                    this.m_enabled = value;
                }
            }
        }

        private _AbstractGesture m_gesture;

        private Map m_map;

        private Rectangle m_bounds;

        private Boolean m_enabled;

        private Vector2 m_location;


        /// <summary>
        /// Write-only. For example, a region (100,200,120,60) gives width 60, a zoom-out half of
        /// (100,200,60,60) and a zoom-in half of (160,200,60,60). With an odd width such as 121,
        /// each half is 60 wide, and the rightmost column lies in neither half.
        /// </summary>
        public Rectangle ButtonRegion
        {
            set
            {
                m_bounds = value;

                var width = value.Width / 2;
                var height = value.Height;
                var zoomOutBounds = new RectangleF(value.Left, value.Top, width, height);
                var zoomInBounds = new RectangleF((value.Left + width), value.Top, width, height);

                m_gesture.SetBounds(zoomInBounds, zoomOutBounds);

                m_drawer.m_bounds = value;
            }
        }

        /// <summary>
        /// Order matters here. The gesture constructor reads m_map and its Screen, so m_map must be
        /// assigned first, and the Enabled setter needs both helpers to exist.
        /// </summary>
        public MapControlComponent(Map map)
        {
            m_map = map;
            m_drawer = new _AbstractDrawer(this);
            m_gesture = new _AbstractGesture(this);

            Enabled = true;
        }


        private void RaiseZoomIn()
        {
            // Raising with no subscribers does nothing.
            if (this.ZoomIn != null)
            {
                this.ZoomIn(this, EventArgs.Empty);
            }
        }

        private void RaiseZoomOut()
        {
            if (this.ZoomOut != null)
            {
                this.ZoomOut(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// 当用户按下放大按键时执行的事件。
        /// </summary>
        public event EventHandler ZoomIn;

        /// <summary>
        /// 当用户按下缩小按键时执行的事件。
        /// </summary>
        public event EventHandler ZoomOut;

        public AbstractGesture GetGesturController()
        {
            return this.m_gesture;
        }

        /// <summary>
        /// Decides which touches belong to the zoom button. When enabled, it consumes touches on
        /// either half and forwards the rest to child gestures. When disabled, it forwards
        /// everything.
        /// </summary>
        private class _AbstractGesture : GestureBase
        {
            private const Int32 HOLDING_INTERVAL = 2;


            private MapControlComponent m_host;

            private Map m_map;
            private Screen m_screen;

            public Boolean Enabled
            {
                get;
                set;
            }

            /// <summary>
            /// Set by a press that lands inside either half, and cleared by release, tap, double
            /// tap, flick, or dragging away.
            /// </summary>
            public Boolean Pressing
            {
                get;
                private set;
            }

            public Boolean ZoomInPressing
            {
                get;
                private set;
            }

            public Boolean ZoomOutPressing
            {
                get;
                private set;
            }


            /// <summary>
            /// Counts OnHolding calls since the last press inside the button. Its parity paces
            /// repeated zooming.
            /// </summary>
            private Int32 m_holdingCount;

            private RectangleF m_zoomInBounds;
            private RectangleF m_zoomOutBounds;

            
            public _AbstractGesture(MapControlComponent host)
            {
                m_host = host;
                m_map = m_host.m_map;
                m_screen = m_map.Screen;
            }

            /// <summary>
            /// A release clears all pressed flags and is always forwarded, even when enabled, so
            /// child gestures also see the finger lift.
            /// </summary>
            protected override void OnReleased(Object sender, ReleasedEventArgs e)
            {
                this.Pressing = false;
                this.ZoomInPressing = false;
                this.ZoomOutPressing = false;

                this.RaiseChildrenReleased(e);
            }

            /// <summary>
            /// A double tap on a half zooms once and is consumed. Anywhere else it is forwarded.
            /// </summary>
            protected override void OnDoubleTap(Object sender, DoubleTapEventArgs e)
            {
                if (!this.Enabled)
                {
                    this.RaiseChildrenDoubleTap(e);
                    return;
                }

                this.Pressing = false;
                this.ZoomInPressing = false;
                this.ZoomOutPressing = false;

                if (m_zoomInBounds.Contains(e.Position))
                {
                    ZoomIn();
                    return;
                }
                if (m_zoomOutBounds.Contains(e.Position))
                {
                    ZoomOut();
                    return;
                }

                this.RaiseChildrenDoubleTap(e);
            }

            /// <summary>
            /// A flick that starts on the button is swallowed so the map underneath does not pan.
            /// </summary>
            protected override void OnFlick(Object sender, FlickEventArgs e)
            {
                if (!this.Enabled)
                {
                    this.RaiseChildrenFlick(e);
                    return;
                }

                this.Pressing = false;
                this.ZoomInPressing = false;
                this.ZoomOutPressing = false;

                if (this.Contains(e.Position))
                {
                    return;
                }

                this.RaiseChildrenFlick(e);
            }

            /// <summary>
            /// A hold on either half is consumed without zooming. Repeated zooming while held comes
            /// from OnHolding.
            /// </summary>
            protected override void OnHold(Object sender, HoldEventArgs e)
            {
                if (!this.Enabled)
                {
                    this.RaiseChildrenHold(e);
                    return;
                }

                if (m_zoomInBounds.Contains(e.Position))
                {
                    return;
                }
                if (m_zoomOutBounds.Contains(e.Position))
                {
                    return;
                }

                this.RaiseChildrenHold(e);
            }

            /// <summary>
            /// A press inside the button resets the hold counter. Contains marks the pressed half,
            /// which the drawer shows with the pressed texture.
            /// </summary>
            protected override void OnPressed(Object sender, PressedEventArgs e)
            {
                if (!this.Enabled)
                {
                    this.RaiseChildrenPressed(e);
                    return;
                }

                if (this.Contains(e.Position))
                {
                    m_holdingCount = 0;
                    this.Pressing = true;
                    return;
                }
                
                this.RaiseChildrenPressed(e);
            }

            /// <summary>
            /// While pressed, a drag whose origin is on the button is swallowed. Otherwise the
            /// pressed state is cancelled and the drag goes to children.
            /// </summary>
            protected override void OnSoloDrag(Object sender, SoloDragEventArgs e)
            {
                if (!this.Enabled)
                {
                    this.RaiseChildrenSoloDrag(e);
                    return;
                }

                if (this.Pressing )
                {
                    if (this.Contains(e.OriginPosition))
                    {
                        return;
                    }

                    // 取消按下状态
                    this.Pressing = false;
                    this.ZoomInPressing = false;
                    this.ZoomOutPressing = false;
                }

                this.RaiseChildrenSoloDrag(e);
            }

            /// <summary>
            /// A tap on a half raises that zoom once. Taps elsewhere go to children.
            /// </summary>
            protected override void OnTap(Object sender, TapEventArgs e)
            {
                if (!this.Enabled)
                {
                    this.RaiseChildrenTap(e);
                    return;
                }

                this.Pressing = false;
                this.ZoomInPressing = false;
                this.ZoomOutPressing = false;
                
                if (m_zoomInBounds.Contains(e.Position))
                {
                    ZoomIn();
                    return;
                }
                if (m_zoomOutBounds.Contains(e.Position))
                {
                    ZoomOut();
                    return;
                }

                this.RaiseChildrenTap(e); 
            }

            /// <summary>
            /// Repeated zooming only happens while a half is marked pressed. Otherwise the base
            /// handling runs.
            /// </summary>
            protected override void OnHolding(Object sender, HoldEventArgs e)
            {
                if (!this.Enabled || (!ZoomInPressing && !ZoomOutPressing))
                {
                    base.OnHolding(sender, e);
                    return;
                }

                m_holdingCount++;

                // Acts on odd counts only: the 1st, 3rd, 5th and so on. So a held button zooms on
                // every other holding event, starting at once.
                if (m_holdingCount % 2 != 1)
                {
                    return;
                }

                // This tests the current finger position. If the finger has slid off both halves,
                // no zoom happens and the base handling runs.
                if (m_zoomInBounds.Contains(e.Position))
                {
                    ZoomIn();
                    return;
                }
                if (m_zoomOutBounds.Contains(e.Position))
                {
                    ZoomOut();
                    return;
                }

                base.OnHolding(sender, e);
            }

            /// <summary>
            /// This is a hit test with a side effect: a hit sets exactly one pressed flag. A miss
            /// leaves the flags as they were.
            /// </summary>
            private Boolean Contains(Vector2 origin)
            {
                if (m_zoomInBounds.Contains(origin))
                {
                    this.ZoomInPressing = true;
                    this.ZoomOutPressing = false;
                    return true;
                }

                if (m_zoomOutBounds.Contains(origin))
                {
                    this.ZoomInPressing = false;
                    this.ZoomOutPressing = true;
                    return true;
                }

    
                return false;
            }

            private void ZoomIn()
            {
                m_host.RaiseZoomIn();
            }

            private void ZoomOut()
            {
                m_host.RaiseZoomOut();
            }


            /// <summary>
            /// Called from the host's ButtonRegion setter with the two halves.
            /// </summary>
            public void SetBounds(RectangleF zoomInBounds, RectangleF zoomOutBounds)
            {
                m_zoomInBounds = zoomInBounds;
                m_zoomOutBounds = zoomOutBounds;
            }
            

            public override RectangleF ClientRectangle
            {
                get
                {
                    // Reports the host's full button region, which covers both halves.
                    var bounds = m_host.m_bounds;
                    return new RectangleF(bounds.Left, bounds.Top, bounds.Width, bounds.Height);
                }
            }
        }
    }
}
