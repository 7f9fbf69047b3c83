/*
 * Tests the location library's map components outside the app, each driven by taps and drags from
 * one shared Fingers object passed down chains built with ComponentLinker. Tests that need loaded
 * content or drawing run on XnaThread and use Place, which links the components into the draw tree
 * and the gesture chain and runs the framework once. GPS tests take a LocationService from Gps
 * that accepts consent by itself. They pump the dispatcher so the watcher's first status arrives,
 * and call UnuseLocationService in finally so the shared watcher is left stopped for later tests.
 */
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
        /// <summary>
        /// xUnit makes a new instance per test, so each test gets a fresh map; its scale starts at
        /// 2000, as the zoom test's first halving to 1000 shows.
        /// </summary>
        private readonly Map m_map = new Map(new Screen());
        private readonly ComponentFrameworkTests.Fingers m_fingers = new ComponentFrameworkTests.Fingers();

        /// <summary>
        /// The watcher and orientation are static and shared with the other Device tests, for
        /// example a denied permission left behind by one. Resetting them here starts every test
        /// with permission granted, no data and portrait.
        /// </summary>
        public LibraryComponentTests()
        {
            GeoCoordinateWatcher.DevicePermission = GeoPositionPermission.Granted;
            GeoCoordinateWatcher.FeedStatus(GeoPositionStatus.NoData);
            GlobalPhoneResource.PageOrientation = PageOrientation.PortraitUp;
        }

        /// <summary>
        /// Links the components below the fingers in this order, drawn over a page framework's
        /// map, whose first run loads their content and lays them out. On the XNA thread.
        /// </summary>
        private XNAPageFramework Place(params object[] components)
        {
            var framework = new XNAPageFramework();
            framework.InitializingComponents += (o, e) =>
            {
                object parent = m_fingers.Gestures;
                foreach (object component in components)
                {
                    // Joining the framework's draw component is what gets each component's content
                    // loaded and drawn.
                    ComponentLinker.Connect(framework.DrawComponent, component);
                    // Chaining each component below the one before sends a gesture from the
                    // fingers to the first component, then onward, so an upper component can take
                    // a tap before lower ones see it.
                    ComponentLinker.Connect(parent, component);
                    parent = component;
                }
            };
            // A single run loads content and lays the components out; the framework is returned so
            // a test can run it again to draw.
            framework.Run();
            framework.Stop();
            return framework;
        }

        private static LocationService Gps()
        {
            var gps = new LocationService();
            // Answering the consent alert yes lets UseLocationService go ahead; unanswered, it
            // counts as a refusal.
            gps.LocationServiceApplyAlert += (o, e) => e.Apply = true;
            return gps;
        }

        [Fact]
        public void ZoomButtonsZoomTheMapAndLeaveOtherTaps()
        {
            // The regions are given here, so the test needs no XNA thread or layout. The tap at
            // (430, 590) falls in 400..464 x 560..624 and halves 2000 to 1000. Both taps at (430,
            // 660) fall in the zoom-out region and double the scale, to 2000 and then 4000.
            var zoom = new ADMapControl(m_map) { ZoomInRegion = new Rectangle(400, 560, 64, 64), ZoomOutRegion = new Rectangle(400, 630, 64, 64) };
            zoom.ZoomIn += (o, e) => m_map.SetScale(m_map.Screen.MapScale / 2);
            zoom.ZoomOut += (o, e) => m_map.SetScale(m_map.Screen.MapScale * 2);
            var below = new ComponentFrameworkTests.RecorderComponent();
            ComponentLinker.Connect(m_fingers.Gestures, zoom);
            ComponentLinker.Connect(zoom, below);

            var scales = new List<double>();
            foreach (Vector2 tap in new[] { new Vector2(430, 590), new Vector2(430, 660), new Vector2(430, 660), new Vector2(430, 500) })
            {
                m_fingers.Tap(tap.X, tap.Y);
                scales.Add(m_map.Screen.MapScale);
            }
            Assert.Equal(new double[] { 1000, 2000, 4000, 4000 }, scales);
            // Only the fourth tap, at y 500 above both buttons, reaches the component below, so
            // taps on the buttons are consumed.
            Assert.IsType<TapEventArgs>(below.Recorder.Gestures.Single());
        }

        [Fact]
        public void StopButtonStopsWhenReleasedOnIt()
        {
            XnaThread.Run(() =>
            {
                var stop = new GuideStopControl(m_map) { Enable = true };
                int stops = 0;
                stop.GuideStop += (o, e) =>
                {
                    // Disabling the control here is why the second full tap leaves the count at 1.
                    stop.Enable = false;
                    stops++;
                };
                Place(stop);

                // At the bottom left, above the app bar: 5 px in, 800 - 32 - 5 - 72 - 5 = 686 down.
                // A finger pressed on it that leaves it stops nothing.
                m_fingers.Move(3, new Vector2(20, 700), new Vector2(200, 700));
                Assert.Equal(0, stops);
                m_fingers.Tap(20, 700);
                Assert.Equal(1, stops);
                m_fingers.Tap(20, 700);
                Assert.Equal(1, stops);
            });
        }

        [Fact]
        public void QuickSettingsOpenOnTheirTabFlipTheirSwitchesAndCloseOnATapBeside()
        {
            XnaThread.Run(() =>
            {
                // With MapColorOn false the dark switch starts off, so its first flip reports
                // True.
                var settings = new ShortcutSettingComponent(m_map, new TextBlockTextGenerator()) { MapColorOn = false };
                var switched = new List<string>();
                settings.OnMapColorSettingChange += (o, e) => switched.Add("dark " + e.SwitchOn);
                settings.OnTrackRecordSettingChange += (o, e) => switched.Add("track " + e.SwitchOn);
                var map = new ComponentFrameworkTests.RecorderComponent();
                Place(settings, map);

                // The panel: 332 x 222 at y 275, its tab on the left edge at y 352; the switches
                // 30 px in from its right, in the middle of its two rows below a 30 px title.
                m_fingers.Tap(286, 353);
                // The first tap, with the panel closed, went to the map; this tap on the tab opens
                // the panel. Rows are (222 - 30) / 2 = 96 high from y 305, so their middles lie at
                // 353 and 449.
                m_fingers.Tap(13, 386);
                m_fingers.Tap(286, 353);
                m_fingers.Tap(286, 449);
                m_fingers.Tap(286, 449);
                // The first tap beside the open panel only closes it; the second reaches the map,
                // hence the two recorded taps.
                m_fingers.Tap(100, 700);
                m_fingers.Tap(100, 700);

                Assert.Equal(new[] { "dark True", "track True", "track False" }, switched);
                Assert.Equal(new[] { new Vector2(286, 353), new Vector2(100, 700) },
                    map.Recorder.Gestures.Cast<TapEventArgs>().Select(t => t.Position));
            });
        }

        [Fact]
        public void MyPositionButtonBringsTheMapBackToThePosition()
        {
            XnaThread.Run(() =>
            {
                LocationService gps = Gps();
                var trace = new LocationTraceComponent();
                var myPosition = new Mode4ControlComponent(m_map, gps, trace, new TextBlockTextGenerator());
                Place(myPosition);

                // At the bottom left, above the app bar: 20 px in, 800 - 32 - 10 - 72 = 686 down.
                m_fingers.Tap(30, 700);
                try
                {
                    // The dispatcher delivers the watcher's first status after the tap started the
                    // GPS.
                    Deployment.Current.Dispatcher.Pump();
                    Assert.True(gps.GPSEnabled);
                    // The map moved off the position, as a drag moves it.
                    myPosition.TraceMode = LocationTraceMode.Fixed;
                    m_fingers.Tap(30, 700);
                    // A second tap with the map off the position puts tracing back into Trace
                    // mode.
                    Assert.Equal(LocationTraceMode.Trace, trace.TraceMdoe);
                }
                finally
                {
                    // Stopping the service even when an assert fails keeps the shared watcher from
                    // running into the next test.
                    gps.UnuseLocationService();
                }
            });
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
            // The pump brings the GPS on, which reports North after the first tap's None. The
            // second tap goes heading up. Zooming out to 10000 falls back to North, and 5000
            // returns to heading up.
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

        [Fact]
        public void PositionMarkerGoesToEachFixShiftedOntoTheMapAndIgnoresFixesOffIt()
        {
            // The false passed with each fix is left as the component takes it.
            var ufo = new MapUFOComponent(m_map);
            var marks = new List<Microsoft.Xna.Framework.Point>();
            ufo.UFOChanged += (o, e) => marks.Add(e.Coordinate);

            // A fix on 长河路 near 长河饭庄 (1137797305, 384456613 on the map), and one in Paris.
            ufo.OnPositionChanged(new GeoCoordinate(41.713828, 123.452827), false);
            // Paris is off the map, so this fix raises no UFOChanged and leaves marks with one
            // entry.
            ufo.OnPositionChanged(new GeoCoordinate(48.8566, 2.3522), false);

            Microsoft.Xna.Framework.Point mark = marks.Single();
            // At 2560 units per arc-second, 50 units is about 0.02 arc-second either way.
            Assert.InRange(mark.X, 1137797305 - 50, 1137797305 + 50);
            Assert.InRange(mark.Y, 384456613 - 50, 384456613 + 50);
            Assert.Equal(mark, ufo.Coordinate);
        }

        [Fact]
        public void RouteTypeTappedIsTheOneShownActive()
        {
            XnaThread.Run(() =>
            {
                var routeTypes = new RouteTypeSelectComponent(new TextBlockTextGenerator(), m_map) { Enabled = true };
                // This array order, with the third item second, is the order the buttons stand on
                // screen, so index 1 is the middle button.
                RGSwitchItem[] items = { routeTypes.FirstItem, routeTypes.ThirdItem, routeTypes.SecondItem };
                foreach (RGSwitchItem item in items)
                {
                    RGSwitchItem tapped = item;
                    tapped.Tapped += (o, e) => routeTypes.Active(tapped);
                }
                XNAPageFramework framework = Place(routeTypes);

                // Three 150 x 76 buttons at the right, 8 px apart from y 168, in this order; the
                // one active drawn white, the others dark.
                var active = new List<int>();
                // Buttons start at y 168 and are 76 high with 8 px gaps. y 206 is the middle of
                // the first and y 290 (168 + 84 + 38) the middle of the second.
                foreach (float y in new float[] { 206, 290, 206 })
                {
                    m_fingers.Tap(400, y);
                    using (var target = new RenderTarget2D(GlobalXNAResource.GraphicsDevice, 480, 800))
                    {
                        GlobalXNAResource.GraphicsDevice.SetRenderTarget(target);
                        GlobalXNAResource.GraphicsDevice.Clear(Color.Transparent);
                        framework.Run();
                        // 333333 ticks of 100 ns is 33.3 ms of game time, which lets the running
                        // framework draw into the render target before it stops.
                        GameTimer.Tick(TimeSpan.FromTicks(333333));
                        framework.Stop();
                        GlobalXNAResource.GraphicsDevice.SetRenderTarget(null);
                        var pixels = new Color[480 * 800];
                        target.GetData(pixels);
                        // Rows 172 + i * 84 sit 4 px below each button's top, 84 being height plus
                        // gap. Single fails unless exactly one button is drawn white there.
                        active.Add(Enumerable.Range(0, 3).Single(i => pixels[(172 + i * 84) * 480 + 334] == Color.White));
                    }
                }
                Assert.Equal(new[] { 0, 1, 0 }, active);
            });
        }

        [Fact]
        public void ScreenLockTimesOutItsTimeAfterTheLastRetime()
        {
            TimeSpan due = TimeSpan.FromSeconds(2);
            var timer = new ScreenLockTimer(due);
            var clock = Stopwatch.StartNew();
            var timedOut = new ManualResetEventSlim();
            TimeSpan at = TimeSpan.Zero;
            timer.Start(() =>
            {
                at = clock.Elapsed;
                timedOut.Set();
            });
            Thread.Sleep(1000);
            // One second in, the two-second timeout hasn't come yet.
            Assert.False(timedOut.IsSet);
            TimeSpan retimed = clock.Elapsed;
            timer.Retime();

            Assert.True(timedOut.Wait(10000));
            timer.Stop();
            // Without the retime the timeout would come about 2 s after the start. With it, the
            // timeout must come no sooner than 2 s after the retime, less 20 ms of timer slack.
            Assert.True(at >= retimed + due - TimeSpan.FromMilliseconds(20), at + " after a retime at " + retimed);
        }
    }
}
