using System;
using System.Collections.Generic;
using System.Device.Location;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows;
using Elnodor.LBS.Components;
using Elnodor.LBS.Components.Control;
using Elnodor.LBS.Components.GPS;
using Elnodor.LBS.Components.GuideStopControl;
using Elnodor.LBS.Components.ShortcutSetting;
using Elnodor.LBS.Components.Trace;
using Elnodor.LBS.Components.UFODraw;
using Elnodor.WindowsPhone;
using Elnodor.WindowsPhone.Component;
using Elnodor.WindowsPhone.Device.Location;
using Elnodor.WindowsPhone.Text;
using Microsoft.Phone.Controls;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace ValdeVex.Tests
{
    /// <summary>
    /// The location library's components that the app doesn't place, each joined as the example
    /// (examples/MapComponents) joins it: linked below a gesture root, content loaded by the page
    /// framework on the XNA thread (blank 32x32 textures, so a button takes a 32x32 place), the
    /// GPS fed through the phone stand-in's watcher.
    /// </summary>
    [Collection("Device")]
    public class LibraryComponentTests
    {
        private readonly Map m_map = new Map(new Screen());
        private readonly ComponentFrameworkTests.Fingers m_fingers = new ComponentFrameworkTests.Fingers();

        public LibraryComponentTests()
        {
            GeoCoordinateWatcher.DevicePermission = GeoPositionPermission.Granted;
            GeoCoordinateWatcher.FeedStatus(GeoPositionStatus.NoData);
            GlobalPhoneResource.PageOrientation = PageOrientation.PortraitUp;
        }

        private static LocationService Gps()
        {
            var gps = new LocationService();
            gps.LocationServiceApplyAlert += (o, e) => e.Apply = true;
            return gps;
        }

        [Fact]
        public void GpsButtonGoesNorthUpThenHeadingUpAndHoldsNorthWhileZoomedOut()
        {
            LocationService gps = Gps();
            var compass = new AngleTraceComponent(m_map);
            var button = new GPSTraceComponent(m_map, gps, new LocationTraceComponent(), compass, new MapTargetComponent())
            {
                ButtonRegion = new Rectangle(3, 512, 75, 75),
            };
            var modes = new List<string>();
            button.SwitchedHeadMode += (o, e) => modes.Add("head up");
            button.SwitchedOtherMode += (o, e) => modes.Add(compass.Mode.ToString());
            ComponentLinker.Connect(m_fingers.Gestures, button);

            // Locating, then the GPS on; a tap turns it heading up; zoomed out to 10000 and back.
            m_fingers.Tap(40, 550);
            Deployment.Current.Dispatcher.Pump();
            try
            {
                m_fingers.Tap(40, 550);
                m_map.SetScale(10000);
                m_map.SetScale(5000);
                Assert.Equal(new[] { "None", "North", "head up", "North", "head up" }, modes);
            }
            finally
            {
                gps.UnuseLocationService();
            }
        }
    }
}
