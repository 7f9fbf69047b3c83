/*
 * Drives a location button with six registered items (default, a spinning locating item, north
 * mode, head mode, return, and a gray north-hold item). It keeps the active item in step with the
 * location service, the trace mode of LocationTraceComponent, the compass mode of
 * TraceCompassComponent and the map scale. Taps change the trace or compass mode, and the change
 * events those components raise back choose which item to activate next. At a map scale of 10000
 * or more, north and head states give way to north-hold, and the compass mode in force is kept in
 * ScaleRestricCompassMode for restoring on zoom-in. Losing GPS pins the compass to North and
 * remembers head mode in GPSInvalidTraceCompassMode for when GPS comes back.
 */
using System;
using System.Windows;
using Elnodor.LBS.Components.Trace;
using Elnodor.WindowsPhone;
using Elnodor.WindowsPhone.Component;
using Elnodor.WindowsPhone.Device.Location;
using Elnodor.WindowsPhone.MathElnodor;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Elnodor.LBS.Components.GPS
{
    public class Mode6ControlComponent : SimpleDGComponent
    {
        /// <summary>
        /// Both compass textures are loaded in OnLoadContent, and only the press texture's size is
        /// used to derive m_offset and m_drawRegion.
        /// </summary>
        private Texture2D CompassPressTexture;

        private Texture2D CompassUnpressTexture;

        private Rectangle m_region;

        /// <summary>
        /// ButtonRegion moved right and down by m_offset. The draw calls use m_offset as the
        /// origin, which lands at the rectangle's position, so this shift keeps the rotated compass
        /// over the button instead of up and to the left of it.
        /// </summary>
        private Rectangle m_drawRegion;

        /// <summary>
        /// Half the press texture's width and height, using integer division. For example, a 45x45
        /// texture gives (22, 22), which serves as both the rotation centre and the draw shift.
        /// </summary>
        private Vector2 m_offset;

        /// <summary>
        /// Reads and writes LocationTraceComponent.TraceMdoe, and an equal value is ignored.
        /// Switching to Fixed activates the return item, but only while GPS is enabled.
        /// </summary>
        public LocationTraceMode TraceMode
        {
            get { return this.LocationTraceComponent.TraceMdoe; }
            set
            {
                if (this.LocationTraceComponent.TraceMdoe == value)
                {
                    return;
                }

                this.LocationTraceComponent.TraceMdoe = value;

                switch (value)
                {
                    case LocationTraceMode.Fixed:
                        if (this.LocationService.GPSEnabled)
                        {
                            this.ReturnItem.RaiseActivated();
                            this.LocationTraceComponent.TraceMdoe = LocationTraceMode.Fixed;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Wraps TraceCompassComponent.Mode and, after a real change, swaps between the north and
        /// head items only when the other one of that pair is active. Default, locating, return and
        /// north-hold stay active as they are.
        /// </summary>
        public TraceCompassMode TraceAngleMode
        {
            get { return this.TraceCompassComponent.Mode; }
            protected set
            {
                if (this.TraceCompassComponent.Mode == value)
                {
                    return;
                }

                this.TraceCompassComponent.Mode = value;

                switch (value)
                {
                    case TraceCompassMode.North:
                        if (m_activatedItem == HeadModeItem)
                        {
                            NorthModeItem.RaiseActivated();
                        }
                        break;

                    case TraceCompassMode.Head:
                        if (m_activatedItem == NorthModeItem)
                        {
                            HeadModeItem.RaiseActivated();
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Compass mode to restore when GPS becomes enabled again. OnGPSEnabledChanged sets it to
        /// Head if the head item was active when GPS dropped, and to North otherwise.
        /// </summary>
        protected TraceCompassMode GPSInvalidTraceCompassMode = TraceCompassMode.North;

        /// <summary>
        /// Null when built without a map. In that case map_Zoomed returns at once, and ShowCompass
        /// is false, so the draw methods never read RollAngle.
        /// </summary>
        protected Screen Screen { get; private set; }

        protected bool ShowCompass { get; private set; }

        protected LocationService LocationService { get; set; }

        protected LocationTraceComponent LocationTraceComponent { get; set; }

        protected TraceCompassComponent TraceCompassComponent { get; set; }

        protected _DefaultItem DefaultItem { get; set; }

        protected _LocatingItem LocatingItem { get; set; }

        protected _HeadModeItem HeadModeItem { get; set; }

        protected _NorthModeItem NorthModeItem { get; set; }

        protected _ReturnItem ReturnItem { get; set; }

        protected _NorthHoldModeItem NorthHoldModeItem { get; set; }

        /// <summary>
        /// True only after a GPS-sourced stop while the return item was active. It makes
        /// OnGPSEnabledChanged keep the current trace mode instead of forcing Trace.
        /// </summary>
        protected Boolean StopWhenReturn { get; set; }

        /// <summary>
        /// The order matters. Items are created and wired, then registered, then the default item
        /// is activated. Only after that is the scale check run once, so that a map that already
        /// starts at scale 10000 or above begins restricted. locationService and both trace
        /// components are dereferenced directly, so they must not be null.
        /// </summary>
        public Mode6ControlComponent(Map map, LocationService locationService, LocationTraceComponent locationTraceComponent, TraceCompassComponent traceCompassComponent)
        {
            this.Screen = map != null ? map.Screen : null;
            this.LocationService = locationService;
            this.LocationTraceComponent = locationTraceComponent;
            this.TraceCompassComponent = traceCompassComponent;

            this.DefaultItem = new _DefaultItem();
            this.LocatingItem = new _LocatingItem();
            this.NorthModeItem = new _NorthModeItem();
            this.HeadModeItem = new _HeadModeItem();
            this.ReturnItem = new _ReturnItem();
            this.NorthHoldModeItem = new _NorthHoldModeItem();

            this.DefaultItem.Tap += DefaultItem_Tap;
            this.LocatingItem.Tap += LocatingItem_Tap;
            this.NorthModeItem.Tap += NorthModeItem_Tap;
            this.HeadModeItem.Tap += HeadModeItem_Tap;
            this.ReturnItem.Tap += ReturnItem_Tap;
            // North-hold listens to Activated rather than Tap, so every activation, including ones
            // raised from code in map_Zoomed, saves the compass mode and forces North.
            this.NorthHoldModeItem.Activated += NorthHoldModeItem_Activated;

            if (map != null)
            {
                map.Zoomed += map_Zoomed;
            }
            this.LocationService.Startted += OnStartted;
            this.LocationService.Stopped += OnStopped;
            this.LocationService.GPSEnabledChanged += OnGPSEnabledChanged;
            this.LocationTraceComponent.TraceModeChanged += UFOTraceComponent_TraceModeChanged;
            traceCompassComponent.TraceModeChanged += traceCompassComponent_TraceModeChanged;
            traceCompassComponent.TraceModeSetting += traceCompassComponent_TraceModeSetting;

            this.Register(this.DefaultItem);
            this.Register(this.LocatingItem);
            this.Register(this.NorthModeItem);
            this.Register(this.HeadModeItem);
            this.Register(this.ReturnItem);
            this.Register(this.NorthHoldModeItem);

            // The default item stands for "location service not running". OnStartted and OnStopped
            // move activation away from it and back.
            this.DefaultItem.RaiseActivated();

            this.ShowCompass = true;
            // A null sender is fine because the handler reads only this.Screen.
            this.map_Zoomed(null, System.EventArgs.Empty);
        }

        /// <summary>
        /// Built without a map, so there is no zoom restriction. The base constructor first sets
        /// ShowCompass true, and this constructor then clears it, hiding the compass.
        /// </summary>
        public Mode6ControlComponent(LocationService locationService, LocationTraceComponent locationTraceComponent, TraceCompassComponent traceCompassComponent)
            : this(null, locationService, locationTraceComponent, traceCompassComponent)
        {
            this.ShowCompass = false;
        }

        public override void OnLoadContent(EventArgs e)
        {
            this.CompassPressTexture = this.Content.Load<Texture2D>("Control/Locate/compass.press");
            this.CompassUnpressTexture = this.Content.Load<Texture2D>("Control/Locate/compass.unpress");

            // The offset is derived here, after the textures load. UpdateIconPos repeats the same
            // two steps when ButtonRegion moves.
            this.m_offset.X = this.CompassPressTexture.Width / 2;
            this.m_offset.Y = this.CompassPressTexture.Height / 2;

            // ButtonRegion is copied at load time, so a later change to the button's position
            // needs UpdateIconPos to keep the compass aligned.
            this.m_drawRegion = ButtonRegion;
            this.m_drawRegion.Offset((int)this.m_offset.X, (int)this.m_offset.Y);

            base.OnLoadContent(e);
        }

        /// <summary>
        /// Draws the press compass turned by the screen's roll angle under the base button drawing.
        /// Nothing is drawn when the component is disabled or has no map.
        /// </summary>
        protected override void OnDrawPress(Microsoft.Xna.Framework.GameTimerEventArgs e)
        {
            if (this.Enabled)
            {
                if (this.ShowCompass)
                {
                    this.SpriteBatch.Draw(
                        this.CompassPressTexture, 
                        this.m_drawRegion, 
                        null, 
                        Color.White, 
                        this.Screen.RollAngle, 
                        this.m_offset, 
                        SpriteEffects.None, 
                        0);
                }
            }

            base.OnDrawPress(e);
        }

        protected override void OnDrawUnpress(GameTimerEventArgs e)
        {
            if (this.Enabled)
            {
                if (this.ShowCompass)
                {
                    // While the scale restriction is on, the unpressed state also uses the press
                    // texture, so the compass looks held down for as long as north-hold applies.
                    if (m_scaleRestrictFlags)
                    {
                        this.SpriteBatch.Draw(
                            this.CompassPressTexture,
                            this.m_drawRegion,
                            null,
                            Color.White,
                            this.Screen.RollAngle,
                            this.m_offset, 
                            SpriteEffects.None, 
                            0);
                    }
                    else
                    {
                        this.SpriteBatch.Draw(
                            this.CompassUnpressTexture, 
                            this.m_drawRegion, 
                            null, 
                            Color.White, 
                            this.Screen.RollAngle,
                            this.m_offset, 
                            SpriteEffects.None, 
                            0);
                    }
                }
            }

            base.OnDrawUnpress(e);
        }

        /// <summary>
        /// Recomputes m_offset and m_drawRegion from the current ButtonRegion. It reads
        /// CompassPressTexture, so it must only be called after OnLoadContent.
        /// </summary>
        public void UpdateIconPos()
        {
            this.m_offset.X = this.CompassPressTexture.Width / 2;
            this.m_offset.Y = this.CompassPressTexture.Height / 2;

            this.m_drawRegion = ButtonRegion;
            this.m_drawRegion.Offset((int)this.m_offset.X, (int)this.m_offset.Y);
        }
        
        #region Zoom

        #region member

        /// <summary>
        /// Reacts only when the scale crosses 10000, and m_scaleRestrictFlags records which side it
        /// is on, so repeated zooms on the same side do nothing. Example: from 8000 to 12000 with
        /// head active, the flag is set, north-hold activates, Head is saved and the compass turns
        /// North. Back at 9000, the flag clears, TraceAngleMode returns to Head, and ReturnItem_Tap
        /// resumes Trace and activates the head item.
        /// </summary>
        private void map_Zoomed(object sender, EventArgs e)
        {
            if (this.Screen == null)
            {
                return;
            }

            if (this.Screen.MapScale >= 10000)
            {
                if (m_scaleRestrictFlags == false)
                {
                    m_scaleRestrictFlags = true;
                    if ((this.m_activatedItem is _NorthModeItem) || (this.m_activatedItem is _HeadModeItem))
                    {
                        // Both compass-following items give way to north-hold, whose Activated
                        // handler saves the compass mode.
                        NorthHoldModeItem.RaiseActivated();
                    }
                    else if (this.m_activatedItem is _ReturnItem)
                    {
                        // North-hold is activated only to save the compass mode and force North.
                        // The return item is then activated again so it stays shown.
                        NorthHoldModeItem.RaiseActivated();
                        ReturnItem.RaiseActivated();
                    }
                }
            }
            else
            {
                if (m_scaleRestrictFlags)
                {
                    // Cleared before ReturnItem_Tap runs, so that call takes the compass-based
                    // branch instead of going back to north-hold.
                    m_scaleRestrictFlags = false;

                    if (this.m_activatedItem is _NorthHoldModeItem)
                    {
                        // Restores the mode saved when north-hold activated, then reuses the
                        // return-tap path to set Trace and pick the north or head item.
                        TraceAngleMode = ScaleRestricCompassMode;
                        this.ReturnItem_Tap(null, EventArgs.Empty);
                    }
                    else if (this.m_activatedItem is _ReturnItem)
                    {
                        // The return item stays active, and only the compass mode is restored.
                        TraceAngleMode = ScaleRestricCompassMode;
                    }
                }
            }
        }
 
        #endregion

        #region Privates

        /// <summary>
        /// Applies the same north/head swap as the TraceAngleMode setter for mode changes made
        /// outside this component. NorthHold and any other mode leave the active item alone.
        /// </summary>
        private void traceCompassComponent_TraceModeChanged(object sender, System.EventArgs e)
        {
            switch (TraceCompassComponent.Mode)
            {
                case TraceCompassMode.North:
                    if (this.m_activatedItem == this.HeadModeItem)
                    {
                        this.NorthModeItem.RaiseActivated();
                    }
                    break;
                case TraceCompassMode.Head:
                    if (this.m_activatedItem == this.NorthModeItem)
                    {
                        this.HeadModeItem.RaiseActivated();
                    }
                    break;
                case TraceCompassMode.NorthHold:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Copies the compass component's current mode into ScaleRestricCompassMode, which becomes
        /// the mode restored on zoom-in.
        /// </summary>
        private void traceCompassComponent_TraceModeSetting(object sender, System.EventArgs e)
        {
            ScaleRestricCompassMode = TraceCompassComponent.Mode;
        }

        private void NorthHoldModeItem_Activated(object sender, System.EventArgs e)
        {
            // The old mode is read before forcing North. It is written back after the set, so the
            // stored value is the mode from before North, even if
            // traceCompassComponent_TraceModeSetting runs during the set.
            TraceCompassMode oldMode = TraceAngleMode;
            TraceAngleMode = TraceCompassMode.North;
            ScaleRestricCompassMode = oldMode;
        }

        /// <summary>
        /// Compass mode to restore when the scale drops below 10000. It is written on north-hold
        /// activation and by the TraceModeSetting event.
        /// </summary>
        protected TraceCompassMode ScaleRestricCompassMode;
        /// <summary>
        /// True while the last handled scale was 10000 or more. Only map_Zoomed sets and clears it.
        /// </summary>
        protected bool m_scaleRestrictFlags;
        #endregion

        #endregion

        #region UFOTraceComponent

        /// <summary>
        /// Ignored while the default item is active. Fixed shows the return item. Trace, arriving
        /// while return is active, picks the north or head item from the compass mode, and None
        /// changes nothing.
        /// </summary>
        private void UFOTraceComponent_TraceModeChanged(object sender, System.EventArgs e)
        {
            if (this.m_activatedItem is _DefaultItem)
            {
                return;
            }
            switch (TraceMode)
            {
                case LocationTraceMode.None:
                    break;
                case LocationTraceMode.Fixed:
                    this.ReturnItem.RaiseActivated();
                    break;
                case LocationTraceMode.Trace:
                    if (this.m_activatedItem is _ReturnItem)
                    {
                        switch (TraceAngleMode)
                        {
                            case TraceCompassMode.North:
                                this.NorthModeItem.RaiseActivated();
                                break;

                            case TraceCompassMode.Head:
                                this.HeadModeItem.RaiseActivated();
                                break;

                            default:
                                break;
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        #endregion
        #region Tap

        /// <summary>
        /// Resumes tracing. Under the scale restriction it goes to north-hold; otherwise it picks
        /// the north or head item from the compass mode, and any other compass mode leaves the
        /// active item unchanged.
        /// </summary>
        private void ReturnItem_Tap(object sender, System.EventArgs e)
        {
            this.TraceMode = LocationTraceMode.Trace;
            if (m_scaleRestrictFlags)
            {
                NorthHoldModeItem.RaiseActivated();
                return;
            }
            switch (TraceAngleMode)
            {
                case TraceCompassMode.North:
                    this.NorthModeItem.RaiseActivated();
                    break;

                case TraceCompassMode.Head:
                    this.HeadModeItem.RaiseActivated();
                    break;

                default:
                    break;
            }
        }

        private void HeadModeItem_Tap(object sender, System.EventArgs e)
        {
            // When the head item is active the setter already activates the north item. The
            // explicit call also covers the case where the mode was already North and the setter
            // returned early.
            this.TraceAngleMode = TraceCompassMode.North;
            this.NorthModeItem.RaiseActivated();
        }

        private void NorthModeItem_Tap(object sender, System.EventArgs e)
        {
            // The setter activates the head item, because the north item is the active one at tap
            // time.
            this.TraceAngleMode = TraceCompassMode.Head;
        }

        /// <summary>
        /// Cancels locating and goes straight back to the default item, without waiting for a
        /// Stopped event.
        /// </summary>
        private void LocatingItem_Tap(object sender, System.EventArgs e)
        {
            this.LocationService.UnuseLocationService();
            this.DefaultItem.RaiseActivated();
        }

        /// <summary>
        /// Only asks the location service to start. The locating item is shown later by OnStartted,
        /// not here, so a failed start leaves the default item active.
        /// </summary>
        private void DefaultItem_Tap(object sender, System.EventArgs e)
        {
            if (this.LocationService.LocationServiceEnabled == false)
            {
                if (this.LocationService.UseLocationService(null) == false)
                {
                    return;
                }
            }
            else
            {
                this.LocationService.UseLocationService(null);
            }
        }

        #endregion

        #region LocationService

        /// <summary>
        /// When GPS comes on, trace mode becomes Trace unless StopWhenReturn is set, the compass
        /// gets GPSInvalidTraceCompassMode back, and the item follows the trace mode. When GPS goes
        /// off, head mode is remembered and the compass is forced to North.
        /// </summary>
        private void OnGPSEnabledChanged(object sender, EventArgs e)
        {
            if (this.LocationService.GPSEnabled)
            {
                if (!StopWhenReturn)
                {
                    this.TraceMode = LocationTraceMode.Trace;
                }

                // Restored before the item is chosen, so the switch below sees the recovered north
                // or head mode.
                TraceAngleMode = GPSInvalidTraceCompassMode;

                switch (TraceMode)
                {
                    case LocationTraceMode.Trace:
                        // Under the scale restriction, north-hold takes over from the
                        // compass-based item and the method ends.
                        if (m_scaleRestrictFlags)
                        {
                            NorthHoldModeItem.RaiseActivated();
                            return;
                        }
                        switch (TraceAngleMode)
                        {
                            case TraceCompassMode.North:
                                NorthModeItem.RaiseActivated();
                                break;
                            case TraceCompassMode.Head:
                                HeadModeItem.RaiseActivated();
                                break;
                        }
                        break;

                    case LocationTraceMode.Fixed:
                        this.ReturnItem.RaiseActivated();
                        break;

                    default:
                        break;
                }
            }
            else
            {
                // Only an active head item keeps Head for later, so any other item leads back to
                // North when GPS returns.
                if (this.m_activatedItem is _HeadModeItem)
                {
                    GPSInvalidTraceCompassMode = TraceAngleMode;
                }
                else
                {
                    GPSInvalidTraceCompassMode = TraceCompassMode.North;
                }

                TraceAngleMode = TraceCompassMode.North;
            }
        }

        /// <summary>
        /// The spinning locating item shows that the service has started.
        /// </summary>
        private void OnStartted(object sender, LocationServiceStarttedEventArgs e)
        {
            this.LocatingItem.RaiseActivated();
        }

        /// <summary>
        /// StopWhenReturn becomes true only for a GPS-sourced stop while the return item is active,
        /// and any other source clears it. The default item is shown in both cases.
        /// </summary>
        private void OnStopped(object sender, LocationServiceStoppedEventArgs e)
        {
            switch (e.Source)
            {
                case ActSource.FromGPS:
                    StopWhenReturn = (this.m_activatedItem is _ReturnItem);
                    break;
                default:
                    StopWhenReturn = false;
                    break;
            }

            this.DefaultItem.RaiseActivated();
        }
        #endregion

        #region Dg Items

        /// <summary>
        /// Each item uses one texture for both its pressed and unpressed states, and NeedRedraw
        /// returning false marks it as static.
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

        /// <summary>
        /// Uses the same northmode texture as the north item but tints it gray in both states, so
        /// the two can be told apart.
        /// </summary>
        public class _NorthHoldModeItem : SimpleDGItem
        {
            public override void OnLoadContent(EventArgs e)
            {
                m_pressTexture = m_unpressTexture = Content.Load<Texture2D>("Control/Locate/northmode");
            }

            public override bool NeedRedraw()
            {
                return false;
            }
            
            public override void OnDrawPress(Microsoft.Xna.Framework.GameTimerEventArgs e, Microsoft.Xna.Framework.Rectangle region)
            {
                this.SpriteBatch.Draw(m_pressTexture, region, Color.Gray);
            }
            
            public override void OnDrawUnpress(Microsoft.Xna.Framework.GameTimerEventArgs e, Microsoft.Xna.Framework.Rectangle region)
            {
                this.SpriteBatch.Draw(m_pressTexture, region, Color.Gray);
            }
        }



        /// <summary>
        /// Spinner item that turns 360 degrees per second of elapsed frame time. NeedRedraw returns
        /// true so it keeps animating.
        /// </summary>
        public class _LocatingItem : SimpleDGItem
        {
            private float m_angle;

            private Vector2 m_offset;

            public override void OnLoadContent(EventArgs e)
            {
                m_pressTexture = m_unpressTexture = Content.Load<Texture2D>("Control/Locate/locating");

                m_offset.X = m_pressTexture.Width / 2;
                m_offset.Y = m_pressTexture.Height / 2;
            }

            public override void OnDrawPress(Microsoft.Xna.Framework.GameTimerEventArgs e, Microsoft.Xna.Framework.Rectangle region)
            {
                // The angle advances on every draw, whether the item is pressed or not.
                this.m_angle = GenerateAngle(m_angle, e.ElapsedTime);

                // The origin is the texture centre, so the region is shifted by half its size to
                // keep the spin centred on the button slot.
                region.Offset((int)this.m_offset.X, (int)this.m_offset.Y);

                SpriteBatch.Draw(m_pressTexture, region, null, Color.White, MathHelper.ToRadians(this.m_angle), this.m_offset, SpriteEffects.None, 0);
            }

            public override void OnDrawUnpress(Microsoft.Xna.Framework.GameTimerEventArgs e, Microsoft.Xna.Framework.Rectangle region)
            {
                this.m_angle = GenerateAngle(m_angle, e.ElapsedTime);

                region.Offset((int)this.m_offset.X, (int)this.m_offset.Y);

                SpriteBatch.Draw(m_pressTexture, region, null, Color.White, MathHelper.ToRadians(this.m_angle), this.m_offset, SpriteEffects.None, 0);
            }

            public override bool NeedRedraw()
            {
                return true;
            }

            /// <summary>
            /// Adds elapsed seconds times 360 to the angle, then wraps it with
            /// WrapDegreeAngleTo360. For example, a 0.05 s frame adds 18 degrees.
            /// </summary>
            private float GenerateAngle(float source, TimeSpan time)
            {
                float angle = (float)(source + (time.TotalSeconds * 360));
                angle = MathHelperElnodor.WrapDegreeAngleTo360(angle);

                return angle;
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
