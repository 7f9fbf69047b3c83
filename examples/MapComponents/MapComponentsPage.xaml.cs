/*
 * Builds a map page from the location library's components, each wired to print one console line
 * when something happens. OnNavigatedTo sets the shared phone and graphics globals, attaches
 * OnInitializingComponents and starts the framework. That handler creates the view, the controls,
 * the GPS and compass feeds and the track recorder, then links them for drawing and touch. The
 * track handlers share m_track and m_shownTrack, the UFO handler adds to m_lastFix and m_distance,
 * and the bus-line lookup stands apart, sending a text box's line name to the bus line protocol.
 */
using System;
using System.Device.Location;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;
using Elnodor.LBS;
using Elnodor.LBS.Components;
using Elnodor.LBS.Components.Compass;
using Elnodor.LBS.Components.Control;
using Elnodor.LBS.Components.GPS;
using Elnodor.LBS.Components.GuideStopControl;
using Elnodor.LBS.Components.ShortcutSetting;
using Elnodor.LBS.Components.Trace;
using Elnodor.LBS.Components.UFODraw;
using Elnodor.LBS.View;
using Elnodor.WindowsPhone;
using Elnodor.WindowsPhone.Component;
using Elnodor.WindowsPhone.Device.Compass;
using Elnodor.WindowsPhone.Device.Location;
using Elnodor.WindowsPhone.Net;
using Elnodor.WindowsPhone.Text;
using Microsoft.Phone.Controls;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MapComponents
{
    /// <summary>
    /// A map page with the location library's components that the app doesn't place: the map made
    /// as the app's MapPanel makes it, the components placed, linked and wired as a caller does,
    /// each printing one line of what happened.
    /// </summary>
    public class MapComponentsPage : PhoneApplicationPage
    {
        #region members

        /// <summary>
        /// The city whose bus lines are asked for.
        /// </summary>
        private const string CITY_CODE = "110000";

        private readonly XNAPageFramework m_framework = new XNAPageFramework();
        private readonly Map m_map = new Map(new Screen());
        private readonly TextBlockTextGenerator m_text = new TextBlockTextGenerator();
        private readonly LocationService m_gps = new LocationService();
        private readonly CompassService m_compass = new CompassService();
        private readonly ScreenLockTimer m_screenLock = new ScreenLockTimer(TimeSpan.FromSeconds(5));
        private ViewComponent m_view;
        private TrackComponent m_track;
        /// <summary>
        /// The track last ended and drawn; it stays null until a recording has ended with at least
        /// one track kept, and the rename and delete handlers act on it.
        /// </summary>
        private TrackItem m_shownTrack;
        /// <summary>
        /// Null until the first UFO change, so the first fix adds nothing to m_distance.
        /// </summary>
        private GeoCoordinate m_lastFix;
        /// <summary>
        /// Running distance in whole metres, passed with every point added to the track.
        /// </summary>
        private int m_distance;

        #endregion

        public MapComponentsPage()
        {
            Application.LoadComponent(this, new Uri("/MapComponents;component/MapComponentsPage.xaml", UriKind.Relative));
        }

        /// <summary>
        /// The map runs while the page shows; the screen lock is timed from here, and each touch
        /// retimes it.
        /// </summary>
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            GlobalPhoneResource.PageOrientation = Orientation;
            GlobalXNAResource.GraphicsDevice = SharedGraphicsDeviceManager.Current.GraphicsDevice;
            // Attached before the framework is given the page and run, so it is in place before
            // either call.
            m_framework.InitializingComponents += OnInitializingComponents;
            m_framework.OnNavigatedTo(this, e);
            m_framework.Run();
            m_framework.GestureComponent.GetGesturController().Pressed += (o, args) => m_screenLock.Retime();
            // The callback only prints; it runs when the timer elapses without a retime.
            m_screenLock.Start(() => Console.WriteLine("screen lock timed out"));
        }

        #region Components

        private void OnInitializingComponents(object sender, EventArgs e)
        {
            POITextureTable.LoadTexture2D(GlobalXNAResource.Content);
            GlobalXNAResource.RoadNumFont = GlobalXNAResource.Content.Load<SpriteFont>("TextFont");

            // The map draws LbsServer's blocks; with no version check they are kept in no file.
            ViewFileCache.CacheEnabled = false;
            // Built after CacheEnabled is cleared, with the host and port from NetSetting.
            var accessor = new ViewDataAccessor(new ViewProtocol(NetSetting.DomainName, NetSetting.Port), new ViewFileCache());
            accessor.AsyncSetDataAvailable();
            m_view = new ViewComponent(m_map, new TeleViewCamerist(m_map), accessor, m_text, new BorderTextGenerator());
            m_framework.BeforeDraw += (o, args) => m_view.BeforeDraw();

            // Screen pixel rectangles: zoom in covers x 400 to 464 and y 560 to 624, zoom out y
            // 630 to 694, and the scale bar x 380 to 480 and y 700 to 740.
            var zoom = new ADMapControl(m_map)
            {
                ZoomInRegion = new Rectangle(400, 560, 64, 64),
                ZoomOutRegion = new Rectangle(400, 630, 64, 64),
                ScaleRegion = new Rectangle(380, 700, 100, 40),
            };
            // Zoom multiplies the current scale by the factor, so a scale of 1000 becomes 500 here
            // and 2000 on ZoomOut.
            zoom.ZoomIn += (o, args) => Zoom("ZoomIn", 0.5);
            zoom.ZoomOut += (o, args) => Zoom("ZoomOut", 2);

            var guideStop = new GuideStopControl(m_map) { Enable = true };
            guideStop.SetGuidOrSimulate(true);
            guideStop.GuideStop += (o, args) =>
            {
                // The control turns itself off on its first stop; nothing in this page turns it on
                // again.
                guideStop.Enable = false;
                Console.WriteLine("GuideStop");
            };

            // The switches start as the map is: day colours, no track recorded.
            var settings = new ShortcutSettingComponent(m_map, m_text) { MapColorOn = false };
            settings.OnMapColorSettingChange += (o, args) =>
            {
                // SwitchOn chooses the night style and off chooses day, matching MapColorOn
                // starting false.
                m_view.SetStyleMode(args.SwitchOn ? StyleMode.Night : StyleMode.Day);
                Console.WriteLine("map colour: " + (args.SwitchOn ? "night" : "day"));
            };
            settings.OnTrackRecordSettingChange += OnTrackRecordSettingChange;
            // Enabled at creation, but points are recorded into a track only after the switch
            // calls Begin.
            m_track = new TrackComponent(m_map) { Enabled = true };

            // The position: the GPS's fix marked, followed by the map and fed to the track.
            m_gps.LocationServiceApplyAlert += (o, args) => args.Apply =
                MessageBox.Show("使用你的位置？", "位置", MessageBoxButton.OKCancel) == MessageBoxResult.OK;
            var ufo = new MapUFOComponent(m_map);
            m_gps.PositionChanged += (o, args) => ufo.OnPositionChanged(args.Position.Location, false);
            var trace = new LocationTraceComponent();
            // Short and long jumps are handled the same: the map is recentred on the trace
            // coordinate.
            trace.ShortTraceJump += (o, args) => m_map.Locate(args.Coordinate.X, args.Coordinate.Y);
            trace.LongTraceJump += (o, args) => m_map.Locate(args.Coordinate.X, args.Coordinate.Y);
            ufo.UFOChanged += (o, args) =>
            {
                Console.WriteLine("UFO at {0}, {1}", args.Coordinate.X, args.Coordinate.Y);
                // The distance uses the GPS's current fix rather than the UFO coordinate: fixes
                // 120.7 m apart add 120, because the cast drops the fraction.
                GeoCoordinate fix = m_gps.Position.Location;
                m_distance += m_lastFix == null ? 0 : (int)m_lastFix.GetDistanceTo(fix);
                m_lastFix = fix;
                trace.SetTracePosition(args.Coordinate.X, args.Coordinate.Y);
                m_track.Add(args.Coordinate.X, args.Coordinate.Y, m_distance);
            };

            // The heading: the compass turns the map while the GPS button is heading up.
            var angle = new AngleTraceComponent(m_map);
            angle.SetCompassAngleSource();
            angle.YawAngleChanged += (o, args) =>
            {
                // Yaw is in radians, which is why it is converted for printing; the screen's pitch
                // is passed back unchanged.
                m_map.SetMapAngle((float)args.Yaw, m_map.Screen.PitchAngle);
                Console.WriteLine("map turned to {0:0}°", MathHelper.ToDegrees((float)args.Yaw));
            };
            // The compass gives degrees and the trace takes radians: 90 becomes about 1.5708.
            m_compass.CompassAngleChanged += (o, args) => angle.SetCompassRadians(MathHelper.ToRadians(args.Angle));
            m_compass.Start();
            var compass = new UglyCompassComponent(m_map) { Region = new Rectangle(400, 20, 64, 64), Enabled = true };

            // Two GPS buttons: my position (placed by itself at the bottom left) and the trace modes.
            var myPosition = new Mode4ControlComponent(m_map, m_gps, trace, m_text);
            trace.TraceModeChanged += (o, args) => Console.WriteLine("my position: " + myPosition.TraceMode);
            var gpsButton = new GPSTraceComponent(m_map, m_gps, trace, angle, new MapTargetComponent())
            {
                ButtonRegion = new Rectangle(3, 512, 75, 75),
            };
            gpsButton.SwitchedHeadMode += (o, args) => Console.WriteLine("GPS button: heading up");
            gpsButton.SwitchedOtherMode += (o, args) =>
                Console.WriteLine("GPS button: other mode, compass " + gpsButton.TraceAngleMode);

            var routeTypes = new RouteTypeSelectComponent(m_text, m_map) { Enabled = true };
            // Names are in the same order as items, so index i pairs each item with its label.
            string[] names = { "推荐路线", "少走高速", "距离优先" };
            RGSwitchItem[] items = { routeTypes.FirstItem, routeTypes.SecondItem, routeTypes.ThirdItem };
            for (int i = 0; i < items.Length; i++)
            {
                // Copied into locals because every closure would otherwise share i, which equals 3
                // once the loop ends and would index past both arrays.
                RGSwitchItem item = items[i];
                string name = names[i];
                item.Tapped += (o, args) =>
                {
                    routeTypes.Active(item);
                    // Colours are cleared before one is set, so only the tapped type stays
                    // coloured.
                    routeTypes.ClearColor();
                    routeTypes.SetColor(name);
                    Console.WriteLine("route type: " + name);
                };
            }

            // Drawn over the map; the settings panel takes touches first, then the buttons.
            ComponentLinker.Connect(m_framework.DrawComponent, m_view);
            // The nine components are linked as children of the view, which the draw component
            // owns.
            foreach (object component in new object[] { m_track, ufo, compass, zoom, guideStop, myPosition, gpsButton, routeTypes, settings })
            {
                ComponentLinker.Connect(m_view, component);
            }
            // Each component becomes the parent of the next, making the chain gesture, settings,
            // zoom, guide stop, route types, GPS button, my position.
            object parent = m_framework.GestureComponent;
            foreach (object component in new object[] { settings, zoom, guideStop, routeTypes, gpsButton, myPosition })
            {
                ComponentLinker.Connect(parent, component);
                parent = component;
            }
            // A drag no button took moves the map off the position.
            myPosition.GetGesturController().SoloDrag += (o, args) =>
            {
                m_map.MoveMap(args.Delta.X, args.Delta.Y, args.Position.X, args.Position.Y);
                // Fixed stops the trace from pulling the map back to the position after the drag.
                myPosition.TraceMode = LocationTraceMode.Fixed;
            };
        }

        /// <summary>
        /// The old scale is read first and the new one is read back from the screen, so the line
        /// shows whatever SetScale actually applied.
        /// </summary>
        private void Zoom(string name, double factor)
        {
            double scale = m_map.Screen.MapScale;
            m_map.SetScale(scale * factor);
            Console.WriteLine("{0}: scale {1} -> {2}", name, scale, m_map.Screen.MapScale);
        }

        #endregion

        #region Track

        /// <summary>
        /// The switch on begins a track; off ends it and shows it on the map, as the track list
        /// lists it.
        /// </summary>
        private void OnTrackRecordSettingChange(object sender, SwitchEventArgs e)
        {
            Console.WriteLine("track recording: " + (e.SwitchOn ? "on" : "off"));
            if (e.SwitchOn)
            {
                // Begins with the current time and returns, leaving m_shownTrack unchanged.
                m_track.Begin(DateTime.Now);
                return;
            }
            m_track.End();
            // Shows the first track in the collection; when the collection is empty it is null and
            // nothing is drawn or printed.
            m_shownTrack = m_track.TrackItemCollection.FirstOrDefault();
            if (m_shownTrack != null)
            {
                m_track.DrawTrackItem(m_shownTrack);
                // Reached only with a track shown, so the category grouping has at least one entry
                // for First.
                TrackInCategory category = new TrackByCategory(m_track).First();
                Console.WriteLine("track {0}: {1}, {2} m, {3}", m_track.TrackItemCollection.Count, m_shownTrack.Name, m_shownTrack.Distance, category.Key);
            }
        }

        private void OnTrackNameTextBoxKeyUp(object sender, KeyEventArgs e)
        {
            // Only Enter applies the box's text; other keys are ignored.
            if (e.Key == Key.Enter)
            {
                m_track.EditTrackItemName(m_shownTrack, ((TextBox)sender).Text);
                Console.WriteLine("track renamed: " + m_shownTrack.Name);
            }
        }

        private void OnDeleteTrackClick(object sender, EventArgs e)
        {
            // Deletes the track last shown and prints how many tracks remain.
            m_track.Delete(m_shownTrack);
            Console.WriteLine("track deleted, {0} left", m_track.TrackItemCollection.Count);
        }

        #endregion

        #region Bus line

        private void OnLineNumberTextBoxKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Enter)
            {
                return;
            }
            var box = (TextBox)sender;
            // Asks for page 1 with at most 10 lines in the fixed city.
            var args = new BusLineByNumberProtocol.Args { CityCode = CITY_CODE, LineName = box.Text, PageStart = 1, PageCount = 10 };
            // The text is already copied into args, so clearing the box does not change the
            // request.
            box.Text = string.Empty;
            new BusLineByNumberProtocol(NetSetting.DomainName, NetSetting.Port).AsyncRequest(args, (a, result) =>
            {
                // Any result other than Success prints the line name with the result type and
                // stops there.
                if (result.ResultType != ProtocolResultType.Success)
                {
                    Console.WriteLine("line {0}: {1}", a.LineName, result.ResultType);
                    return;
                }
                foreach (BusLineInfo line in result.Content)
                {
                    // Each returned line prints its name and station count.
                    Console.WriteLine("line {0}: {1} stations", line.Name, line.StationCount);
                }
            });
        }

        #endregion
    }
}
