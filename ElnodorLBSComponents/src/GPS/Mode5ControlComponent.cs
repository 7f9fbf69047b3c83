/*
 * Drives a locate button that switches among five registered items (a default item, a spinning
 * locating item, a return-to-position item and two compass items) and keeps the active one in step
 * with the location service, the trace component and the compass component. Taps change the trace
 * or compass mode, or start and stop the location service. Events from those services then choose
 * which item to activate, and each item's activation raises either SwitchedHeadMode or
 * SwitchedOtherMode for outside listeners. The compass items are inverted: in Head compass mode
 * NorthModeItem is the active item, and in North mode HeadModeItem is. While the GPS is off, the
 * compass mode is forced to Head and the earlier mode is kept in GPSInvalidTraceCompassMode, to be
 * restored when the GPS returns.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Elnodor.WindowsPhone;
using Elnodor.WindowsPhone.Device.Location;
using Elnodor.LBS.Components.Trace;
using Elnodor.WindowsPhone.MathElnodor;
using Elnodor.WindowsPhone.Component;

namespace Elnodor.LBS.Components.GPS
{
    /// <summary>
    /// 定位跟踪控制器，负责管理跟踪模式
    /// </summary>
    public class Mode5ControlComponent : SimpleDGComponent
    {
        /// <summary>
        /// GPS不可用时保存的指南针模式，GPS恢复后使用
        /// </summary>
        public TraceCompassMode GPSInvalidTraceCompassMode = TraceCompassMode.Head;

        /// <summary>
        /// Compass textures drawn over the button in the pressed and unpressed states. Both stay
        /// null until OnLoadContent runs, so UpdateIconPos and the compass drawing need content
        /// loaded first.
        /// </summary>
        private Texture2D CompassPressTexture;
        private Texture2D CompassUnpressTexture;
        private Rectangle m_region;
        /// <summary>
        /// ButtonRegion shifted by m_offset. The compass is drawn with m_offset as its rotation
        /// origin, and that origin lands on the rectangle's position, so this shift makes the
        /// rotated texture cover the button region.
        /// </summary>
        private Rectangle m_drawRegion;
        /// <summary>
        /// Half the size of the compass press texture, used both as the rotation origin and as the
        /// shift of m_drawRegion. For a 64 by 48 texture it is (32, 24), and integer division drops
        /// the half pixel of odd sizes. It stays zero until OnLoadContent, so earlier draw regions
        /// equal ButtonRegion.
        /// </summary>
        private Vector2 m_offset;
        /// <summary>
        /// 跟踪模式
        /// </summary>
        public LocationTraceMode TraceMode
        {
            // Reads and writes go straight to the trace component, so this control keeps no copy
            // of the trace mode.
            get
            {
                return LocationTraceComponent.TraceMdoe;
            }
            set
            {
                // Assigning the value already held does nothing, so no item is activated again.
                if (LocationTraceComponent.TraceMdoe != value)
                {
                    LocationTraceComponent.TraceMdoe = value;
                    switch (value)
                    {
                        // Only Fixed has work here. Switching to Trace just stores the mode and
                        // leaves the choice of item to the callers.
                        case LocationTraceMode.Fixed:

                            //返回当前位置
                            if (LocationService.GPSEnabled)
                            {
                                // With GPS on, switching to Fixed shows the return item. Fixed is
                                // then written again so that the stored mode is Fixed after the
                                // return item's activation handlers have run.
                                ReturnItem.RaiseActivated();
                                LocationTraceComponent.TraceMdoe = LocationTraceMode.Fixed;
                            }
                            break;
                    }
                }
            }
        }
        
        /// <summary>
        /// 指南针模式是跟踪还是指北？
        /// </summary>
        public TraceCompassMode TraceAngleMode
        {
            get
            {
                return TraceCompassComponent.Mode;
            }
            protected set
            {
                // The compass item shown belongs to the other mode: after a switch to Head the
                // North item is activated, and after a switch to North the Head item is. The swap
                // happens only when the item tied to the old mode is active, so the return,
                // locating and default items are left in place.
                if(TraceCompassComponent.Mode!=value)
                {
                    TraceCompassComponent.Mode = value;
                    switch (value)
                    {
                        case TraceCompassMode.Head:
                            if (m_activatedItem == HeadModeItem)
                            {
                                NorthModeItem.RaiseActivated();
                            }
                        break;
                        case TraceCompassMode.North:
                        if (m_activatedItem == NorthModeItem)
                        {
                            HeadModeItem.RaiseActivated();
                        }

                        break;
                    }

                }
            }
        }

        /// <summary>
        /// 回拉按钮？
        /// </summary>
        public bool IsReturnMode
        {
            get
            {
                return m_activatedItem is _ReturnItem;
            }
        }
        /// <summary>
        /// 屏
        /// </summary>
        protected Screen Screen { get; private set; }
        /// <summary>
        /// 是否显示指南针
        /// </summary>
        protected bool ShowCompass { get; private set; }
        /// <summary>
        /// 定位服务
        /// </summary>
        protected LocationService LocationService { get; set; }
        /// <summary>
        /// LocationTrace
        /// </summary>
        protected LocationTraceComponent LocationTraceComponent { get; set; }
        /// <summary>
        /// TraceCompassComponent
        /// </summary>
        protected TraceCompassComponent TraceCompassComponent { get; set; }

        /// <summary>
        /// 进入界面后默认模式
        /// </summary>
        protected _DefaultItem DefaultItem { get; set; }
        /// <summary>
        /// 定位中
        /// </summary>
        protected _LocatingItem LocatingItem { get; set; }

        /// <summary>
        /// 头朝上
        /// </summary>
        protected _HeadModeItem HeadModeItem { get; set; }
        /// <summary>
        /// 正北方向
        /// </summary>
        protected _NorthModeItem NorthModeItem { get; set; }
        /// <summary>
        /// 回到当前位置
        /// </summary>
        protected _ReturnItem ReturnItem { get; set; }
        /// <summary>
        /// 当用户点击回位的时候，是否停止MODE5
        /// </summary>
        protected bool StopWhenReturn { get; set; }
        /// <summary>
        /// 定位跟踪控制器构造函数
        /// </summary>
        /// <param name="screen"></param>
        /// <param name="locationService"></param>
        /// <param name="locationTraceComponent"></param>
        /// <param name="traceCompassComponent"></param>
        public Mode5ControlComponent(Screen screen, LocationService locationService, LocationTraceComponent locationTraceComponent, TraceCompassComponent traceCompassComponent    )
        {
            // Screen is null when the screen-less constructor is used. It is read only while
            // drawing the compass, which that constructor turns off.
            this.Screen = screen;
            this.LocationService = locationService;
            this.LocationTraceComponent = locationTraceComponent;
            this.TraceCompassComponent = traceCompassComponent;
            
            // Each item gets a tap handler that changes state and an activation handler that
            // raises one of the two outward events.
            DefaultItem = new _DefaultItem( );

            LocatingItem = new _LocatingItem( );
            NorthModeItem = new _NorthModeItem( );
            HeadModeItem = new _HeadModeItem();
            
            ReturnItem = new _ReturnItem();

            DefaultItem.Tap += new EventHandler(DefaultItem_Tap); 
            
            LocatingItem.Tap += new EventHandler(LocatingItem_Tap);

            NorthModeItem.Tap += new EventHandler(NorthModeItem_Tap);
            HeadModeItem.Tap += new EventHandler(HeadModeItem_Tap);
            ReturnItem.Tap += new EventHandler(ReturnItem_Tap);
            DefaultItem.Activated += new EventHandler(DefaultItem_Activated);
            ReturnItem.Activated += new EventHandler(ReturnItem_Activated);
            LocatingItem.Activated += new EventHandler(LocatingItem_Activated);
            NorthModeItem.Activated += new EventHandler(NorthModeItem_Activated);
            HeadModeItem.Activated += new EventHandler(HeadModeItem_Activated);

            // Service start and stop switch between the locating and default items. GPS
            // availability changes save or restore the compass mode.
            LocationService.Startted +=new EventHandler<LocationServiceStarttedEventArgs>(OnStartted);
            LocationService.Stopped +=new EventHandler<LocationServiceStoppedEventArgs>(OnStopped);

            LocationService.GPSEnabledChanged +=new EventHandler( OnGPSEnabledChanged);

            // Mode changes made elsewhere on the trace and compass components are followed too, so
            // the active item stays matched to them.
            LocationTraceComponent.TraceModeChanged +=new EventHandler( UFOTraceComponent_TraceModeChanged);
            traceCompassComponent.TraceModeChanged += new EventHandler(traceCompassComponent_TraceModeChanged);

            Register(DefaultItem);
            
            Register(LocatingItem);
            Register(NorthModeItem);
            Register(HeadModeItem);
            Register(ReturnItem);
            // Starts on the default item. The activation raises SwitchedOtherMode, but no outside
            // handler can be attached yet at this point.
            DefaultItem.RaiseActivated();
            ShowCompass = true;
        }

        /// <summary>
        /// Repeats the TraceAngleMode setter's item swap for changes made on the compass component
        /// directly. If the setter has already swapped, the active item no longer matches and this
        /// does nothing.
        /// </summary>
        void traceCompassComponent_TraceModeChanged(object sender, EventArgs e)
        {
            switch (TraceCompassComponent.Mode)
            {
                case TraceCompassMode.Head:
                    if (m_activatedItem == HeadModeItem)
                    {
                        NorthModeItem.RaiseActivated();
                    }


                    break;
                case TraceCompassMode.North:

                    if (m_activatedItem == NorthModeItem)
                    {
                        HeadModeItem.RaiseActivated();
                    }


                    break;
            }
        }
        /// <summary>
        /// The chained constructor runs first and sets ShowCompass to true, so it is cleared here
        /// afterwards. This keeps the draw methods from reading the null Screen.
        /// </summary>
        public Mode5ControlComponent(LocationService locationService, LocationTraceComponent locationTraceComponent, TraceCompassComponent traceCompassComponent)
            : this(null, locationService, locationTraceComponent,traceCompassComponent)
        {
            
            ShowCompass = false;
        }


        protected override void UpdateButtonRegion()
        {
            // m_drawRegion is recomputed before the base update.
            m_drawRegion = ButtonRegion;
            m_drawRegion.Offset((int)m_offset.X, (int)m_offset.Y);
            base.UpdateButtonRegion();
        }
        public override void OnLoadContent(EventArgs e)
        {
            // Textures must load before m_offset and the draw region are computed, because both
            // use the press texture's size.
            CompassPressTexture = Content.Load<Texture2D>("Control/Locate/compass.press");
            CompassUnpressTexture = Content.Load<Texture2D>("Control/Locate/compass.unpress");
            m_offset.X = CompassPressTexture.Width / 2
                ;
            m_offset.Y = CompassPressTexture.Height / 2
                ;
            UpdateButtonRegion();
            base.OnLoadContent(e);

        }

        protected override void OnDrawPress(Microsoft.Xna.Framework.GameTimerEventArgs e)
        {
            
            // The compass is put in the batch before the base class draws, rotated by
            // Screen.RollAngle around its center.
            if (Enabled &&  ShowCompass)
            {
                SpriteBatch.Draw(CompassPressTexture,m_drawRegion, null, Color.White, Screen.RollAngle, m_offset, SpriteEffects.None, 0);
            }
            base.OnDrawPress(e);
        }

        protected override void OnDrawUnpress(Microsoft.Xna.Framework.GameTimerEventArgs e)
        {
            // Same as the pressed case, but with the unpressed texture.
            if (Enabled && ShowCompass)
            {
                SpriteBatch.Draw(CompassUnpressTexture, m_drawRegion, null, Color.White, Screen.RollAngle, m_offset, SpriteEffects.None, 0);
            }
            base.OnDrawUnpress(e);
        }

        public void UpdateIconPos()
        {
            // Recomputes the offset and draw region from the loaded press texture without calling
            // the base region update. CompassPressTexture is read, so OnLoadContent must have run.
            m_offset.X = CompassPressTexture.Width / 2
                ;
            m_offset.Y = CompassPressTexture.Height / 2
                ;
            m_drawRegion = ButtonRegion;
            m_drawRegion.Offset((int)m_offset.X, (int)m_offset.Y);
        }
        #region 按钮按下方法
        /// <summary>
        /// Trace改变，有可以能是系统改变了，比如Fixed模式下Trace数据到了
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void UFOTraceComponent_TraceModeChanged(object sender, EventArgs e)
        {
            // While the default item is active, trace mode changes leave the items alone.
            if(m_activatedItem is _DefaultItem)
            {
            }
            else
            {
                switch (TraceMode)
                {
                    // Fixed always shows the return item. Trace replaces only the return item,
                    // using the compass item for the current angle mode, and leaves a compass or
                    // locating item in place.
                    case LocationTraceMode.Fixed:
                        ReturnItem.RaiseActivated();
                        break;
                    case LocationTraceMode.Trace:
                        if (m_activatedItem is _ReturnItem)
                        {
                            switch (TraceAngleMode)
                            {
                                case TraceCompassMode.Head:
                                    NorthModeItem.RaiseActivated();
                                    break;
                                case TraceCompassMode.North:
                                    HeadModeItem.RaiseActivated();

                                    break;
                            }
                        }
                        break;
                }
            }
        }
        /// <summary>
        /// 回位按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ReturnItem_Tap(object sender, EventArgs e)
        {
            // Tapping return resumes tracing. The TraceMode setter does nothing more for Trace, so
            // the compass item for the current angle mode is activated here: Head shows the North
            // item and North shows the Head item.
            TraceMode = LocationTraceMode.Trace;
            switch (TraceAngleMode)
            {
                case TraceCompassMode.Head:
                    NorthModeItem.RaiseActivated();
                    break;
                case TraceCompassMode.North:
                    HeadModeItem.RaiseActivated();

                    break;
            }
        }
        /// <summary>
        /// 角度调整按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void HeadModeItem_Tap(object sender, EventArgs e)
        {
            // The North item is activated explicitly after the setter. This still happens when the
            // mode was already Head, in which case the setter did nothing.
            TraceAngleMode = TraceCompassMode.Head;
            NorthModeItem.RaiseActivated();
        }
        /// <summary>
        /// 指北模式按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void NorthModeItem_Tap(object sender, EventArgs e)
        {
            // Unlike the Head tap, only the setter activates the Head item here, and only when the
            // mode actually changes while the North item is active.
            TraceAngleMode = TraceCompassMode.North;
           
        }
        void LocatingItem_Tap(object sender, EventArgs e)
        {
            // Tapping while locating cancels the service and returns straight to the default item.
            LocationService.UnuseLocationService();
            DefaultItem.RaiseActivated();
        }
        void DefaultItem_Tap(object sender, EventArgs e)
        {
            
            // Both branches request the location service with a null argument, but the result is
            // checked only when the service was not enabled. No item changes here; the locating
            // item comes from the service's start event.
            if (!this.LocationService.LocationServiceEnabled )
            {
                //使用定位服务
                
                if (!this.LocationService.UseLocationService(null))
                    return;
            }
            else
            {
                this.LocationService.UseLocationService(null);
            }
        }
        

        #endregion


        #region 按钮激活方法
        /// <summary>
        /// An active Head item means North compass mode, so listeners get SwitchedOtherMode.
        /// </summary>
        void HeadModeItem_Activated(object sender, EventArgs e)
        {

            RaiseSwitchedOtherMode();
        }

        void NorthModeItem_Activated(object sender, EventArgs e)
        {
            // An active North item means Head compass mode, the only compass mode reported as
            // SwitchedHeadMode.
            RaiseSwitchedHeadMode();
        }

        void LocatingItem_Activated(object sender, EventArgs e)
        {
            // Locating, like the default item, counts as another mode.
            RaiseSwitchedOtherMode();
        }

        void ReturnItem_Activated(object sender, EventArgs e)
        {
            // This mirrors the mode items. In Head mode it raises SwitchedHeadMode, as the
            // NorthModeItem shown in that mode does. In North mode it raises SwitchedOtherMode, as
            // HeadModeItem does.
            switch (TraceAngleMode)
            {
                case TraceCompassMode.Head:
                    RaiseSwitchedHeadMode();

                    break;
                case TraceCompassMode.North:


                    RaiseSwitchedOtherMode();
                  break;
            }
        }

        void DefaultItem_Activated(object sender, EventArgs e)
        {
            RaiseSwitchedOtherMode();
        }
        #endregion

        #region Tick方法
        void OnGPSEnabledChanged(object sender, EventArgs e)
        {
            if(LocationService.GPSEnabled)
            {
                // OnStopped sets StopWhenReturn when a GPS stop came while the return item was
                // active. In that case tracing is not resumed and the current trace mode stays.
                if (!StopWhenReturn)
                {
                    TraceMode = LocationTraceMode.Trace;
                }
                // Restores the compass mode saved when the GPS went away. The setter may already
                // swap the compass item, and the switch below activates the matching item again.
                TraceAngleMode = GPSInvalidTraceCompassMode;
                switch (TraceMode)
                {
                    
                    case LocationTraceMode.Trace:
                       
                        switch (TraceAngleMode)
                        {
                            case TraceCompassMode.Head:

                                NorthModeItem.RaiseActivated();

                                break;
                            case TraceCompassMode.North:
                                HeadModeItem.RaiseActivated();

                                break;
                        }
                        break;
                    case LocationTraceMode.Fixed:


                        // A Fixed mode left in place shows the return item again.
                        ReturnItem.RaiseActivated();

                        break;
                }

            }
            else
            {

                // The current compass mode is saved only while the Head item is active; with any
                // other item, Head is saved. The compass is then forced to Head while the GPS is
                // off.
                if (m_activatedItem is _HeadModeItem)
                {

                    GPSInvalidTraceCompassMode = TraceAngleMode;
                }
                else
                {
                    GPSInvalidTraceCompassMode = TraceCompassMode.Head;
                }
                TraceAngleMode = TraceCompassMode.Head;

            }
        }
        void OnStartted(object sender, LocationServiceStarttedEventArgs e)
        {
            // A service start shows the spinning locating item.
            LocatingItem.RaiseActivated();
        }

        void OnStopped(object sender, LocationServiceStoppedEventArgs e)
        {
            // Only a stop reported from the GPS while the return item is active sets
            // StopWhenReturn, and every other stop clears it. In every case the control then falls
            // back to the default item.
            switch (e.Source)
            {
                case ActSource.FromGPS:
                   
                       
                        StopWhenReturn = m_activatedItem is _ReturnItem;
                       
                        

                        break;
                    
                default:

                    StopWhenReturn = false;

                    break;
            }
        DefaultItem.RaiseActivated();
        }

        #endregion


        #region 事件

        /// <summary>
        /// 当回到当前视角模式和指北的时候需要回调外部
        /// </summary>
        public event EventHandler SwitchedHeadMode;
        /// <summary>
        /// 其他模式发送
        /// </summary>
        public event EventHandler SwitchedOtherMode;

        private void RaiseSwitchedHeadMode()
        {
            // Both raisers skip the call when no handler is attached.
            if(SwitchedHeadMode!=null)
            {
                SwitchedHeadMode(this, EventArgs.Empty);
            }
            
        }

        private void RaiseSwitchedOtherMode()
        {
            if(SwitchedOtherMode!=null)
            {
                SwitchedOtherMode(this, EventArgs.Empty);
            }
            
        } 
#endregion

        #region 按钮

       

        /// <summary>
        /// Each item class loads one texture for both states and reports no redraw need, except the
        /// locating item.
        /// </summary>
        public class _DefaultItem : SimpleDGItem
        {
            public override void OnLoadContent(EventArgs e)
            {
                m_pressTexture = m_unpressTexture = Content.Load<Texture2D>("Control/Locate/Default");
            }

            public override bool NeedRedraw()
            {
                return false;
            }
        }

        public class _HeadModeItem : SimpleDGItem
        {
            public override void OnLoadContent(EventArgs e)
            {
                m_pressTexture = m_unpressTexture = Content.Load<Texture2D>("Control/Locate/headmode");
            }

            public override bool NeedRedraw()
            {
                return false;
            }
        }

        public class _LocatingItem : SimpleDGItem
        {
            /// <summary>
            /// Current spin angle in degrees, kept between frames.
            /// </summary>
            float m_angle = 0;
            /// <summary>
            /// Half the texture size, used as the rotation origin. This is separate from the outer
            /// control's m_offset.
            /// </summary>
            Microsoft.Xna.Framework.Vector2 m_offset;
            public override void OnLoadContent(EventArgs e)
            {
                m_pressTexture = m_unpressTexture = Content.Load<Texture2D>("Control/Locate/locating"); ;
                m_offset.X = m_pressTexture.Width / 2;
                m_offset.Y = m_pressTexture.Height / 2;
            }
            public override void OnDrawPress(Microsoft.Xna.Framework.GameTimerEventArgs e, Microsoft.Xna.Framework.Rectangle region)
            {
                // The angle advances with elapsed time on each draw. The region is shifted by the
                // half size, as with the compass, so the rotated icon covers the button region.
                m_angle = GenerateAngle(m_angle, e.ElapsedTime);
                region.Offset((int)m_offset.X, (int)m_offset.Y);
                SpriteBatch.Draw(m_pressTexture, region, null, Color.White, MathHelper.ToRadians(m_angle), m_offset, SpriteEffects.None, 0);
            }

            public override void OnDrawUnpress(Microsoft.Xna.Framework.GameTimerEventArgs e, Microsoft.Xna.Framework.Rectangle region)
            {
                // Uses the same texture as the pressed case, since one texture was loaded for both
                // states.
                m_angle = GenerateAngle(m_angle, e.ElapsedTime);
                region.Offset((int)m_offset.X, (int)m_offset.Y);
                SpriteBatch.Draw(m_pressTexture, region, null, Color.White, MathHelper.ToRadians(m_angle), m_offset, SpriteEffects.None, 0);
            }

            public override bool NeedRedraw()
            {
                // Returning true keeps the item redrawn so the spin animates.
                return true;
            }

            private float GenerateAngle(float source,TimeSpan time)
            {
                // Spins at 360 degrees per second, so a 50 ms frame adds 18 degrees. The sum is
                // passed through MathHelperElnodor.WrapDegreeAngleTo360.
                float angle = (float)(source + time.TotalSeconds*360);
                return MathHelperElnodor.WrapDegreeAngleTo360(angle);
            }
        }

        public class _NorthModeItem : SimpleDGItem
        {
            public override void OnLoadContent(EventArgs e)
            {
                m_pressTexture = m_unpressTexture = Content.Load<Texture2D>("Control/Locate/northmode");
            }

            public override bool NeedRedraw()
            {
                return false;
            }
        }

        public class _ReturnItem : SimpleDGItem
        {
            public override void OnLoadContent(EventArgs e)
            {
                m_pressTexture = m_unpressTexture = Content.Load<Texture2D>("Control/Locate/return");
            }

            public override bool NeedRedraw()
            {
                return false;
            }
        }
#endregion
    }
}
