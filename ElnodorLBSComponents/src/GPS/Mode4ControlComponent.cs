/*
 * Draws a my-position button near the lower left of the map screen and keeps its look in step with
 * the location service and the trace component. Four nested item objects stand for the button's
 * states: not in use, locating, return and trace. Events from the location service, the trace
 * component and taps on the items decide which item is raised as activated. The draw methods read
 * m_activatedItem to pick a grey or green center and to decide whether to draw the direction mark.
 * OnLoadContent must run before OnDeviceAndRenderTargetUpdated, which lays out the button and both
 * text blocks from the loaded textures. OnDraw then overlays the "no data" notice for a few
 * seconds, and the "locating" notice while the status is NoData.
 */
using System;
using System.Device.Location;
using Microsoft.Phone.Controls;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Elnodor.LBS.Components.Trace;
using Elnodor.WindowsPhone;
using Elnodor.WindowsPhone.Component;
using Elnodor.WindowsPhone.Device.Location;
using Elnodor.WindowsPhone.Draw;
using Elnodor.WindowsPhone.Text;

namespace Elnodor.LBS.Components.GPS
{
    /// <summary>
    /// UFO组件
    /// </summary>
    public class Mode4ControlComponent : SimpleDGComponent
    {
        /// <summary>
        /// 下边界到我的位置按钮的距离
        /// </summary>
        public const int BOTTOM_MARGIN = 20;

        /// <summary>
        /// 左边界到我的位置按钮的距离
        /// </summary>
        public const int LEFT_MARGIN = 20;

        /// <summary>
        /// Offset of the text blocks from the button's top-left corner; a button at (20, 658) puts
        /// the locating text at (23, 626).
        /// </summary>
        private const int BLOCK_OFFSET_X = 3;

        private const int BLOCK_OFFSET_Y = -32;

        /// <summary>
        /// 获取或设置定位轨迹模式
        /// </summary>
        public Trace.LocationTraceMode TraceMode
        {
            // The mode is held only by the trace component, so reads and writes go straight
            // through to it.
            get { return LocationTraceComponent.TraceMdoe; }
            set
            {
                // Setting the current mode again returns here, so it raises no item a second time.
                if (LocationTraceComponent.TraceMdoe == value)
                {
                    return;
                }
                LocationTraceComponent.TraceMdoe = value;
                // Only Fixed has extra handling: with GPS enabled it raises the return item. Trace
                // is written through with no item raised, so callers such as Mode4ReturnItem_Tap
                // raise TraceItem themselves.
                switch (value)
                {
                    case LocationTraceMode.Fixed:
                        if (LocationService.GPSEnabled)
                        {
                            ReturnItem.RaiseActivated();
                            LocationTraceComponent.TraceMdoe = LocationTraceMode.Fixed;
                        }
                        break;
                }
            }
        }

        #region 状态管理相关属性

        /// <summary>
        /// 定位服务
        /// </summary>
        protected LocationService LocationService
        {
            get;
            set;
        }

        /// <summary>
        /// ufo轨迹组件
        /// </summary>
        protected LocationTraceComponent LocationTraceComponent
        {
            get;
            set;
        }

        /// <summary>
        /// 是否在返回我的位置状态下停止了GPS
        /// </summary>
        protected bool StopWhenReturn
        {
            // OnStopped sets this to true only when a GPS-sourced stop happens while the return
            // item is active. When it is false, OnGPSEnabledChanged forces Trace mode.
            get;
            set;
        }

        /// <summary>
        /// 未启用状态的虚拟按钮
        /// </summary>
        protected Mode4UnuseItem UnuseItem
        {
            get;
            set;
        }

        /// <summary>
        /// 返回我的位置的虚拟按钮
        /// </summary>
        protected Mode4ReturnItem ReturnItem
        {
            get;
            set;
        }

        /// <summary>
        /// 轨迹跟踪的虚拟按钮
        /// </summary>
        protected Mode4TraceItem TraceItem
        {
            get;
            set;
        }

        /// <summary>
        /// GPS定位中的虚拟按钮
        /// </summary>
        protected Mode4LocatingItem LocatingItem
        {
            get;
            set;
        }

        /// <summary>
        /// GPS状态
        /// </summary>
        protected GeoPositionStatus GeoPositionStatus
        {
            // Copied from each StatusChanged event; DrawGPSInitializing draws the locating block
            // only while this is NoData.
            get;
            set;
        }

        #endregion 状态管理相关属性

        #region 需要初始化的字段

        /// <summary>
        /// Whole seconds of game time at which the no-data notice began showing; DrawNoData
        /// compares it with m_noDataTimeSecond.
        /// </summary>
        private int m_noDataStartTotalSecond;

        /// <summary>
        /// OnStopped sets Show on a NoData stop. The next DrawNoData stamps the time and moves to
        /// Showing, and it falls back to NoShow once the time runs out. OnStartted also clears it.
        /// </summary>
        private NoDataState m_showNoDataFlags;

        private Texture2D m_myPositionButtonBg;

        private Texture2D m_myPositionButtonCenter;

        private Texture2D m_myPositionButtonDirect;

        /// <summary>
        /// Grey is used for the unuse and locating items; green is used for the other items and for
        /// the direction mark. Both are set in OnLoadContent.
        /// </summary>
        private Color m_invalidColor;

        private Color m_validColor;

        /// <summary>
        /// Top-left corner of the locating text; its block m_initializeRange adds
        /// m_initializeBlockMargin on every side.
        /// </summary>
        private Vector2 m_initializeLocation;

        private Rectangle m_initializeRange;

        private Texture2D m_initializeTexture;

        /// <summary>
        /// The no-data text and block sit slightly left of the locating ones and are derived from
        /// them in OnDeviceAndRenderTargetUpdated.
        /// </summary>
        private Vector2 m_noDataLocation;

        private Texture2D m_noDataTexture;

        private Rectangle m_noDataRange;

        private Elnodor.WindowsPhone.Map m_map;

        private Elnodor.WindowsPhone.Screen m_screen;

        private string s_initializeText = "定位中...";
        private string s_noDataText = "定位失败";
        /// <summary>
        /// Compared with a strict greater-than on whole seconds, so with 3 the notice hides only
        /// once the elapsed count reaches 4.
        /// </summary>
        private int m_noDataTimeSecond = 3;

        private Texture2D m_pointTexture;
        private Color m_blockShadowColor = Color.FromNonPremultiplied(22, 22, 22, 112);
        private Color m_blockBorderColor = Color.FromNonPremultiplied(58, 57, 58, 210);
        private Color m_blockFullColor = Color.FromNonPremultiplied(114, 114, 114, 210);
        /// <summary>
        /// Padding in pixels between a text texture and the edge of its grey block.
        /// </summary>
        private int m_initializeBlockMargin = 5;

        private BasicEffect m_effect;

        private bool m_needRedraw;
        /// <summary>
        /// The pressed bound is the unpressed bound shrunk by 2 px on each side. The content bound
        /// is the center texture placed inside the background.
        /// </summary>
        private Rectangle m_buttonPressBound;
        private Rectangle m_buttonUnpressBound;
        private Rectangle m_buttonContentBound;

        /// <summary>
        /// Top-left position that centers the 7x7 direction texture on the button's center;
        /// DrawDirection offsets from it.
        /// </summary>
        private Vector2 m_buttonCenter;

        private WindowsPhone.RectangleF m_validScreenRange;
        private TextBlockTextGenerator m_iTextGenerator;

        /// <summary>
        /// Last coordinate from a trace jump. DrawDirection treats X as longitude and Y as
        /// latitude.
        /// </summary>
        private Point m_location;

        private enum NoDataState
        {
            NoShow,
            Show,
            Showing,
        }

        #endregion 需要初始化的字段

        /// <summary>
        /// 构造UFO指南针组件，默认显示
        /// </summary>
        /// <param name="map">地图</param>
        public Mode4ControlComponent(Elnodor.WindowsPhone.Map map, LocationService locationService, LocationTraceComponent locationTraceComponent, TextBlockTextGenerator viewTextGenerator)
        {
            // All four arguments are used at once, so none may be null. map.Screen is read only
            // here, and every later layout uses this saved screen.
            LocationService = locationService;
            LocationTraceComponent = locationTraceComponent;
            m_iTextGenerator = viewTextGenerator;
            m_map = map;
            m_screen = map.Screen;

            {//初始化虚拟按钮注册状态管理
                UnuseItem = new Mode4UnuseItem();
                ReturnItem = new Mode4ReturnItem();
                TraceItem = new Mode4TraceItem();
                LocatingItem = new Mode4LocatingItem();

                UnuseItem.Tap += Mode4UnuseItem_Tap;
                ReturnItem.Tap += Mode4ReturnItem_Tap;
                TraceItem.Tap += Mode4TraceItem_Tap;
                LocatingItem.Tap += Mode4LocatingItem_Tap;

                // Service events drive the state: Startted leads to locating, Stopped to unuse,
                // and a GPS enable leads to trace or return.
                LocationService.Startted += OnStartted;
                LocationService.Stopped += OnStopped;
                LocationService.GPSEnabledChanged += OnGPSEnabledChanged;
                LocationService.StatusChanged += OnStatusChanged;

                LocationTraceComponent.TraceModeChanged += UFOTraceComponent_TraceModeChanged;
                // Long and short trace jumps both feed the same handler, which stores the newest
                // coordinate.
                LocationTraceComponent.LongTraceJump += OnLocationChanged;
                LocationTraceComponent.ShortTraceJump += OnLocationChanged;
            }

            Register(UnuseItem);
            Register(ReturnItem);
            Register(TraceItem);
            Register(LocatingItem);

            // Raised only after handlers are hooked and all four items are registered, so the
            // first state is set with everything in place.
            UnuseItem.RaiseActivated();//先设置起始状态
        }

        /// <summary>
        /// 加载内容
        /// </summary>
        public override void OnLoadContent(EventArgs e)
        {
            // The background and center bitmaps come from the content pipeline. The direction
            // texture is replaced again below.
            m_myPositionButtonBg = Content.Load<Texture2D>("Control/Btn.MyPostion.BG");
            m_myPositionButtonCenter = Content.Load<Texture2D>("Control/Btn.MyPosition.Center");
            m_myPositionButtonDirect = Elnodor.WindowsPhone.Component.DrawComponent.Point1x1White;
            { //文字标签
                TextBlockTextGenerator generator = m_iTextGenerator;

                // Both labels are rendered once as single-line textures at size 30 with width 800.
                // Their sizes later set the size of the text blocks.
                var t1 = generator.GenerateTexture(s_initializeText, 30, 800, System.Windows.TextWrapping.NoWrap);
                m_initializeTexture = t1.Texture2D;

                var t2 = generator.GenerateTexture(s_noDataText, 30, 800, System.Windows.TextWrapping.NoWrap);
                m_noDataTexture = t2.Texture2D;
            }
            {//标志测试
                // A 1x1 white texture that DrawBlock stretches and tints to draw fills and lines.
                m_pointTexture = Elnodor.WindowsPhone.Component.DrawComponent.Point1x1White;

                // Overwrites the value set above with a 7x7 texture filled row by row from the 49
                // entries. Transparent entries let the button show through.
                m_myPositionButtonDirect = new Texture2D(GraphicsDevice, 7, 7);
                Color b = Color.Transparent;
                Color l = Color.White;
                //重绘，增大内边距
                Color[] colors = new Color[] {  b,b,l,l,l,b,b,
                                                b,l,l,b,l,l,b,
                                                l,l,l,l,l,l,l,
                                                l,b,l,b,l,b,l,
                                                l,l,l,l,l,l,l,
                                                b,l,l,b,l,l,b,
                                                b,b,l,l,l,b,b, };

                m_myPositionButtonDirect.SetData<Color>(colors);
            }
            // The BasicEffect is created here; its matrices are set in
            // OnDeviceAndRenderTargetUpdated from the screen's pitch and roll.
            m_effect = new BasicEffect(GraphicsDevice);
            m_effect.TextureEnabled = true;
            m_invalidColor = Color.FromNonPremultiplied(0x77, 0x77, 0x77, 0xff);
            m_validColor = Color.FromNonPremultiplied(0x20, 0xc8, 0x20, 224);
        }

        /// <summary>
        /// 设备和渲染目标发生变化时被调用
        /// <para>1.设备更换属性变化</para>
        /// <para>2.渲染目标更换分辨率，必须重建图片对象</para>
        /// </summary>
        public override void OnDeviceAndRenderTargetUpdated()
        {
            // This can be called before OnLoadContent has run; without this guard the texture
            // sizes read below would be null.
            if (m_myPositionButtonBg == null)
            {
                return;//我的位置按钮对象未创建完成，不进行更新
            }
            m_effect.World = Matrix.Identity;
            m_effect.View = GraphicsDeviceExtension.GetViewMatrix(this.GraphicsDevice, m_screen.PitchAngle, m_screen.RollAngle);
            m_effect.Projection = GraphicsDeviceExtension.GetProjectionMatrix(this.GraphicsDevice);
            // y starts at the map screen height and is raised by the button height, this margin
            // and, in portrait, 72 more. For example, a height of 800 and a 60-px button give y =
            // 800 - 142 = 658 and x = 20.
            int bottomMargin = 10;
            var y = m_map.Screen.MapScreenHeight;
            var x = 0f;

            m_validScreenRange = new WindowsPhone.RectangleF();
            m_validScreenRange.Width = m_screen.MapScreenWidth;
            m_validScreenRange.Height = m_screen.MapScreenHeight;

            // Portrait takes 72 off the bottom of the valid range. The landscape cases move the
            // button 72 right and narrow the range by 72. Only Landscape and LandscapeRight also
            // shift the range's X.
            switch (GlobalPhoneResource.PageOrientation)
            {
                case PageOrientation.Portrait:
                case PageOrientation.PortraitUp:
                case PageOrientation.PortraitDown:
                    y -= m_myPositionButtonBg.Height + bottomMargin + 72;
                    x += LEFT_MARGIN;
                    m_validScreenRange.Height -= 72f;
                    break;
                case PageOrientation.Landscape:
                case PageOrientation.LandscapeRight:
                    y -= m_myPositionButtonBg.Height + bottomMargin;
                    x += 72 + LEFT_MARGIN;
                    m_validScreenRange.X += 72f;
                    m_validScreenRange.Width -= 72f;
                    break;
                case PageOrientation.LandscapeLeft:
                    y -= m_myPositionButtonBg.Height + bottomMargin;
                    x += 72 + LEFT_MARGIN;
                    m_validScreenRange.Width -= 72f;
                    break;
            }

            var tr = new Rectangle((int)x, (int)y, m_myPositionButtonBg.Width, m_myPositionButtonBg.Height);
            // The same rectangle becomes the base ButtonRegion and the unpressed draw bound.
            ButtonRegion=m_buttonUnpressBound = tr;
            {
                Point centerPoint = tr.Center;
                // Subtracting half the texture size centers the mark; with 7 px, integer division
                // moves it 3 px left and 3 px up.
                m_buttonCenter = new Vector2(centerPoint.X - m_myPositionButtonDirect.Width / 2, centerPoint.Y - m_myPositionButtonDirect.Height / 2);
            }
            {//生成按下后的范围
                m_buttonPressBound = m_buttonUnpressBound;
                // For example, a 60x60 bound at (20, 658) becomes 56x56 at (22, 660), so the
                // pressed button looks slightly smaller.
                m_buttonPressBound.X += 2;
                m_buttonPressBound.Y += 2;
                m_buttonPressBound.Width -= 4;
                m_buttonPressBound.Height -= 4;
            }
            // Half the width difference offsets the center texture inside the background; widths
            // of 60 and 40 give an offset of 10.
            int w_Center = (int)(m_myPositionButtonBg.Width - m_myPositionButtonCenter.Width) / 2;
            int h_Center = (int)(m_myPositionButtonBg.Width - m_myPositionButtonCenter.Width) / 2;
            m_buttonContentBound = new Rectangle((int)x + w_Center, (int)y + h_Center, m_myPositionButtonCenter.Width, m_myPositionButtonCenter.Height);
            //位图按钮区域和提示块区域计算

            m_initializeLocation = new Vector2(x + BLOCK_OFFSET_X, y + BLOCK_OFFSET_Y);
            m_noDataLocation = m_initializeLocation;
            // The no-data text moves 3 px left. Its block starts 4 px left of that text and is 6
            // px wider, so it keeps the locating block's height.
            m_noDataLocation.X -= 3;
            m_initializeRange = new Rectangle((int)m_initializeLocation.X - m_initializeBlockMargin,
                                              (int)m_initializeLocation.Y - m_initializeBlockMargin,
                                              m_initializeTexture.Width + m_initializeBlockMargin * 2,
                                              m_initializeTexture.Height + m_initializeBlockMargin * 2);
            m_noDataRange = m_initializeRange;
            m_noDataRange.X = (int)m_noDataLocation.X - 4;
            m_noDataRange.Width += 6;
        }

        /// <summary>
        /// 绘制组件
        /// </summary>
        public override void OnDraw(GameTimerEventArgs e)
        {
            // The base drawing runs first, so both notices are drawn over the button.
            base.OnDraw(e);

            DrawNoData(e);
            DrawGPSInitializing();
        }

        protected override void OnDrawPress(GameTimerEventArgs e)
        {
            // Restarting the shared batch drops whatever settings it was begun with, so the button
            // draws with default sprite settings.
            base.SpriteBatch.End();
            base.SpriteBatch.Begin();
            base.SpriteBatch.Draw(m_myPositionButtonBg, m_buttonPressBound, Color.White);
            // The not-in-use and locating states show a grey center with no direction mark. The
            // return and trace states show green plus the mark.
            if (m_activatedItem == UnuseItem || m_activatedItem == LocatingItem)
            {
                base.SpriteBatch.Draw(m_myPositionButtonCenter, m_buttonContentBound, m_invalidColor);
            }
            else
            {
                base.SpriteBatch.Draw(m_myPositionButtonCenter, m_buttonContentBound, m_validColor);
                DrawDirection();
            }
        }

        /// <summary>
        /// Same as OnDrawPress but with the full-size unpressed bound.
        /// </summary>
        protected override void OnDrawUnpress(GameTimerEventArgs e)
        {
            base.SpriteBatch.End();
            base.SpriteBatch.Begin();
            base.SpriteBatch.Draw(m_myPositionButtonBg, m_buttonUnpressBound, Color.White);
            if (m_activatedItem == UnuseItem || m_activatedItem == LocatingItem)
            {
                base.SpriteBatch.Draw(m_myPositionButtonCenter, m_buttonContentBound, m_invalidColor);
            }
            else
            {
                base.SpriteBatch.Draw(m_myPositionButtonCenter, m_buttonContentBound, m_validColor);
                DrawDirection();
            }
        }

        private void DrawGPSInitializing()
        {
            // Only NoData draws the locating block and text; every other status draws nothing
            // here.
            switch (GeoPositionStatus)
            {
                case GeoPositionStatus.NoData:
                    {
                        DrawBlock(m_initializeRange);
                        base.SpriteBatch.Draw(m_initializeTexture, m_initializeLocation, Color.White);
                    }
                    break;
            }
        }

        /// <summary>
        /// Draws a filled block, then a 1-px border just outside it, then a shadow line outside the
        /// border. Scaling the 1x1 texture by s sets the line's width and height in pixels. For a
        /// range of (10, 20, 100, 40), the top border runs from (9, 19) and is 102 px wide, and the
        /// bottom border lies at y = 60.
        /// </summary>
        private void DrawBlock(Rectangle range)
        {
            base.SpriteBatch.Draw(m_pointTexture, range, m_blockFullColor);
            Vector2 p = new Vector2(range.X - 1, range.Y - 1);
            Vector2 s = new Vector2(range.Width + 2, 1);
            base.SpriteBatch.Draw(m_pointTexture, p, null, m_blockBorderColor, 0.0f, Vector2.Zero, s, SpriteEffects.None, 0);
            s = new Vector2(1, range.Height + 2);
            base.SpriteBatch.Draw(m_pointTexture, p, null, m_blockBorderColor, 0.0f, Vector2.Zero, s, SpriteEffects.None, 0);

            p.Y = range.Bottom;
            s = new Vector2(range.Width + 2, 1);
            base.SpriteBatch.Draw(m_pointTexture, p, null, m_blockBorderColor, 0.0f, Vector2.Zero, s, SpriteEffects.None, 0);

            p = new Vector2(range.Right, range.Y - 1);
            s = new Vector2(1, range.Height + 2);
            base.SpriteBatch.Draw(m_pointTexture, p, null, m_blockBorderColor, 0.0f, Vector2.Zero, s, SpriteEffects.None, 0);

            // The shadow is 2 px thick on top and 1 px on the left, bottom and right, and sits one
            // pixel beyond the border.
            p = new Vector2(range.X - 2, range.Y - 2);
            s = new Vector2(range.Width + 4, 2);
            base.SpriteBatch.Draw(m_pointTexture, p, null, m_blockShadowColor, 0.0f, Vector2.Zero, s, SpriteEffects.None, 0);
            p.Y += 2;
            s = new Vector2(1, range.Height + 2);
            base.SpriteBatch.Draw(m_pointTexture, p, null, m_blockShadowColor, 0.0f, Vector2.Zero, s, SpriteEffects.None, 0);

            p.X += 1;
            p.Y = range.Bottom + 1;
            s = new Vector2(range.Width + 3, 1);
            base.SpriteBatch.Draw(m_pointTexture, p, null, m_blockShadowColor, 0.0f, Vector2.Zero, s, SpriteEffects.None, 0);

            p = new Vector2(range.Right + 1, range.Y);
            s = new Vector2(1, range.Height + 1);
            base.SpriteBatch.Draw(m_pointTexture, p, null, m_blockShadowColor, 0.0f, Vector2.Zero, s, SpriteEffects.None, 0);
        }

        private void DrawNoData(GameTimerEventArgs time)
        {
            switch (m_showNoDataFlags)
            {
                case NoDataState.NoShow:
                    return;

                case NoDataState.Show:
                    {
                        // The first frame after Show only stamps the start second and draws
                        // nothing. Drawing begins on the next frame.
                        m_noDataStartTotalSecond = (int)time.TotalTime.TotalSeconds;
                        m_showNoDataFlags = NoDataState.Showing;
                        return;
                    }

                case NoDataState.Showing:
                    // For example, with a start of 100 the notice is drawn up to second 103 and
                    // hidden once the elapsed count reaches 104.
                    if ((int)time.TotalTime.TotalSeconds - m_noDataStartTotalSecond > m_noDataTimeSecond)
                    {
                        m_showNoDataFlags = NoDataState.NoShow;
                        return;
                    }
                    else
                    {
                        DrawBlock(m_noDataRange);
                        base.SpriteBatch.Draw(m_noDataTexture, m_noDataLocation, Color.White);
                        break;
                    }
            }
        }

        /// <summary>
        /// Returns 22 for any distance, so the direction mark always sits on a circle of radius 22
        /// around the button center.
        /// </summary>
        private float CalcRadius(double hypotenuse)
        {
            return 22;
        }

        private void DrawDirection()
        {
            var location = m_location;
            // The mark is drawn only when the position lies outside the area the screen reports as
            // in range.
            if (m_screen.JudgeGeoCoordinateWithinRange(location.X, location.Y))
            {//处于屏幕中央，无需画方向
                return;
            }
            // The offset from the map center in longitude and latitude is turned into a unit
            // direction. Its y is negated because screen y grows downward. A point due east gives
            // (22, 0), and a point due north gives (0, -22).
            double dx = location.X - m_screen.MapCenterLong;
            double dy = location.Y - m_screen.MapCenterLat;
            double h2 = dx * dx + dy * dy;
            double h = Math.Sqrt(h2);
            double sinA = dy / h;
            double cosA = dx / h;
            float r = CalcRadius(h);
            double cosX = r * cosA;
            double siny = -r * sinA;
            Vector2 direct = new Vector2((float)cosX + m_buttonCenter.X, (float)siny + m_buttonCenter.Y);
            base.SpriteBatch.Draw(m_myPositionButtonDirect, direct, m_validColor);
        }

        private void DrawDirectionEx()
        {
            var location = m_location;
            Vector2 direct = Vector2.Zero;
            m_screen.ConvertGeoCoordinateToScreen2DXY((double)location.X, (double)location.Y, out direct.X, out direct.Y);
            Vector2 newVec;
            var restrictDir = m_validScreenRange.Restrict(direct, out newVec);
            if (restrictDir != RectangleF.RestrictDirection.None)
            {
                base.SpriteBatch.Draw(m_myPositionButtonDirect, newVec, Color.Red);
            }
        }

        #region 事件处理函数

        /// <summary>
        /// UFO内部状态发生变化
        /// </summary>
        private void UFOTraceComponent_TraceModeChanged(object sender, EventArgs e)
        {
            // While not in use, mode changes are ignored, so they cannot pull the button out of
            // the not-in-use state.
            if (m_activatedItem == UnuseItem)
            {
                return;
            }
            switch (TraceMode)
            {
                case LocationTraceMode.Fixed:
                    ReturnItem.RaiseActivated();
                    break;

                case LocationTraceMode.Trace:
                    // Trace only replaces the return state; from locating or trace it leaves the
                    // current item alone.
                    if (m_activatedItem == ReturnItem)
                    {
                        TraceItem.RaiseActivated();
                    }

                    break;
            }
        }
        /// <summary>
        /// Tapping while locating releases the location service and shows the not-in-use state at
        /// once.
        /// </summary>
        private void Mode4LocatingItem_Tap(object sender, EventArgs e)
        {
            LocationService.UnuseLocationService();
            UnuseItem.RaiseActivated();
        }

        private void Mode4TraceItem_Tap(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// The setter raises nothing for Trace, so TraceItem is raised here directly.
        /// </summary>
        private void Mode4ReturnItem_Tap(object sender, EventArgs e)
        {
            TraceMode = Trace.LocationTraceMode.Trace;
            TraceItem.RaiseActivated();
        }

        private void Mode4UnuseItem_Tap(object sender, EventArgs e)
        {
            // Both branches ask the service to start. The button moves to the locating item only
            // in OnStartted, not here.
            if (!LocationService.LocationServiceEnabled)
            {
                if (!LocationService.UseLocationService(null))
                {
                    return;
                }
            }
            else
            {
                LocationService.UseLocationService(null);
            }
        }
        private void OnGPSEnabledChanged(object sender, EventArgs e)
        {
            // When GPS turns off nothing happens here; OnStopped handles the change to not in use.
            if (LocationService.GPSEnabled)
            {
                // Unless the last GPS stop happened in the return state, Trace is forced.
                // Otherwise the current mode decides between the trace and return items.
                if (!StopWhenReturn)
                {
                    TraceMode = Trace.LocationTraceMode.Trace;
                }
                switch (TraceMode)
                {
                    case LocationTraceMode.Trace:
                        TraceItem.RaiseActivated();
                        break;

                    case LocationTraceMode.Fixed:
                        ReturnItem.RaiseActivated();
                        break;
                }
            }
        }

        private void OnStartted(object sender, LocationServiceStarttedEventArgs e)
        {
            // A start always moves to locating and cancels any no-data notice still pending or on
            // screen.
            LocatingItem.RaiseActivated();
            m_showNoDataFlags = NoDataState.NoShow;
        }

        private void OnStopped(object sender, LocationServiceStoppedEventArgs e)
        {
            // StopWhenReturn is recorded only for stops from GPS; any other source clears it.
            switch (e.Source)
            {
                case ActSource.FromGPS:
                    StopWhenReturn = (m_activatedItem == ReturnItem);
                    break;

                default:
                    StopWhenReturn = false;
                    break;
            }
            // Every stop returns to the not-in-use state. Only a NoData reason arms the no-data
            // notice.
            UnuseItem.RaiseActivated();
            switch (e.Reason)
            {
                case LocationServiceUseResult.NoData:
                    m_showNoDataFlags = NoDataState.Show;
                    break;

                default:
                    m_showNoDataFlags = NoDataState.NoShow;
                    break;
            }
        }

        private void OnStatusChanged(object sender, GeoPositionStatusChangedEventArgs e)
        {
            GeoPositionStatus = e.Status;
        }

        /// <summary>
        /// 定位服务定位成功后位置变动事件
        /// <para>必须设置为高精度定位</para>
        /// </summary>
        private void OnLocationChanged(object sender, GeoCoordinateEventArgs<Point> e)
        {
            // Only stored here; DrawDirection reads it on the next draw.
            m_location = e.Coordinate;
        }
        #endregion 事件处理函数

        #region 虚拟按钮

        /// <summary>
        /// UFO跳转在轨迹上的任务虚拟按钮
        /// <para>下一次UFO位置变化，UFO跳到了轨迹上时触发</para>
        /// <para>当用户调到指南针模式时触发</para>
        /// </summary>
        protected class Mode4TraceItem : SimpleDGItem
        {
            /// <summary>
            /// Returns true on every call; the three items below do the same, so every state asks
            /// to be redrawn.
            /// </summary>
            public override bool NeedRedraw()
            {
                return true;
            }
        }

        /// <summary>
        /// UFO内部状态发生变化的虚拟按钮
        /// <para>当UFO内部状态发生变化时触发</para>
        /// </summary>
        protected class Mode4ReturnItem : SimpleDGItem
        {
            public override bool NeedRedraw()
            {
                return true;
            }
        }

        /// <summary>
        /// UFO未启用状态的虚拟按钮
        /// </summary>
        protected class Mode4UnuseItem : SimpleDGItem
        {
            public override bool NeedRedraw()
            {
                return true;
            }
        }

        /// <summary>
        /// 没有启动时的状态
        /// </summary>
        protected class Mode4LocatingItem : SimpleDGItem
        {
            public override bool NeedRedraw()
            {
                return true;
            }
        }
        #endregion 虚拟按钮
    }
}
