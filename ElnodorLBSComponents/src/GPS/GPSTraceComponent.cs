/*
 * Ties the item-switching control to a map-target component and two outgoing events. The
 * constructor hooks a handler onto the Activated event of each of five items. Each handler first
 * sets MapTargetComponent.Enabled and then raises SwitchedHeadMode or SwitchedOtherMode, so
 * listeners learn whether heading mode now applies. The head and north items disable the target,
 * while the locating, default and return items enable it.
 */
using System;
using Elnodor.WindowsPhone;
using Elnodor.WindowsPhone.Device.Location;
using Elnodor.WindowsPhone.Component;
using Microsoft.Xna.Framework;
using Elnodor.LBS.Components.Trace;

namespace Elnodor.LBS.Components.GPS
{
    // GPS(位置追踪)
    public class GPSTraceComponent : Mode6ControlComponent
    {
        public MapTargetComponent MapTargetComponent { get; set; }

        /// <summary>
        /// The `is` test yields false when m_activatedItem is null, so with no activated item this
        /// reports false.
        /// </summary>
        public bool IsReturnMode
        {
            get
            {
                return m_activatedItem is _ReturnItem;
            }
        }

        public GPSTraceComponent(Map map, LocationService locationService, LocationTraceComponent locationTraceComponent, TraceCompassComponent traceCompassComponent, MapTargetComponent mapTargetComponent)
            : base(map, locationService, locationTraceComponent, traceCompassComponent)
        {
            MapTargetComponent = mapTargetComponent;

            // DefaultItem and the other items are read here, right after the base constructor
            // runs, so a null item would throw before any handler is attached.
            DefaultItem.Activated += new EventHandler(DefaultItem_Activated);
            ReturnItem.Activated += new EventHandler(ReturnItem_Activated);
            LocatingItem.Activated += new EventHandler(LocatingItem_Activated);
            NorthModeItem.Activated += new EventHandler(NorthModeItem_Activated);
            HeadModeItem.Activated += new EventHandler(HeadModeItem_Activated);
        }

        void HeadModeItem_Activated(object sender, EventArgs e)
        {
            MapTargetComponent.Enabled = false;
            RaiseSwitchedHeadMode();
        }

        void NorthModeItem_Activated(object sender, EventArgs e)
        {
            MapTargetComponent.Enabled = false;
            RaiseSwitchedOtherMode();
        }

        void LocatingItem_Activated(object sender, EventArgs e)
        {
            MapTargetComponent.Enabled = true;
            RaiseSwitchedOtherMode();
        }

        void ReturnItem_Activated(object sender, EventArgs e)
        {
            MapTargetComponent.Enabled = true;

            // The return item re-announces the current angle mode. None raises SwitchedOtherMode
            // and Head raises SwitchedHeadMode. Any other value raises nothing, but the target
            // stays enabled.
            switch (TraceAngleMode)
            {
                case TraceCompassMode.None:
                    RaiseSwitchedOtherMode();
                    break;
                case TraceCompassMode.Head:
                    RaiseSwitchedHeadMode();
                    break;
                default:
                    break;
            }
        }

        void DefaultItem_Activated(object sender, EventArgs e)
        {
            MapTargetComponent.Enabled = true;
            RaiseSwitchedOtherMode();
        }

        public event EventHandler SwitchedHeadMode;
        public event EventHandler SwitchedOtherMode;

        private void RaiseSwitchedHeadMode()
        {
            // The null check skips the call when no listener is subscribed.
            if (SwitchedHeadMode != null)
            {
                SwitchedHeadMode(this, EventArgs.Empty);
            }
        }
        private void RaiseSwitchedOtherMode()
        {
            if (SwitchedOtherMode != null)
            {
                SwitchedOtherMode(this, EventArgs.Empty);
            }
        }
    }
}
