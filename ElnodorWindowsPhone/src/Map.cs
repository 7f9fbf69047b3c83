using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Elnodor.WindowsPhone
{
    /// <summary>
    /// The map on a Screen: moves, zooms and turns it, tells its listeners, and gives the matrices
    /// that draw 3D coordinates (see Screen) as the screen shows them.
    /// </summary>
    public class Map
    {
        /// <summary>
        /// Near and far planes of every map projection.
        /// </summary>
        private const float NEAR_PLANE = 1e-6f;
        private const float FAR_PLANE = 1e6f;

        public Map(Screen screen)
        {
            Screen = screen;
        }

        /// <summary>
        /// A saved state of the map: its view.
        /// </summary>
        public struct MapInfo
        {
            public Screen.ScreenInfo ScreenInfo;
        }

        /// <summary>
        /// The map on the screen; a later start (firstRunning false) restores its view itself.
        /// </summary>
        public static Map CreateMap(Screen screen, ref bool firstRunning)
        {
            Map map = new Map(screen);
            Maps[Screen.Screens.First(pair => pair.Value == screen).Key] = map;
            return map;
        }

        /// <summary>
        /// The maps made, by the name of their screen.
        /// </summary>
        public static readonly Dictionary<string, Map> Maps = new Dictionary<string, Map>();

        public Screen Screen { get; private set; }

        /// <summary>
        /// Whether the map screen is wider than high (the phone held landscape).
        /// </summary>
        public bool IsPhoneHorizontal
        {
            get { return Screen.MapScreenWidth > Screen.MapScreenHeight; }
        }

        #region Events

        public event EventHandler Orientated;

        /// <summary>
        /// Raised after the centre, scale or angle changed.
        /// </summary>
        public event EventHandler ViewChanged;

        public event EventHandler Zoomed;

        public event EventHandler Moved;

        private void Raise(EventHandler handler)
        {
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        #endregion

        #region View

        /// <summary>
        /// Sets centre and scale at once, as when a saved view is restored.
        /// </summary>
        public void InitializeView(double centerLong, double centerLat, double mapScale)
        {
            Screen.SetView(centerLong, centerLat, mapScale);
            Raise(Zoomed);
            Raise(Moved);
            Raise(ViewChanged);
        }

        /// <summary>
        /// The map's view, to be saved and restored with InitializeView.
        /// </summary>
        public MapInfo GetMapInfo()
        {
            MapInfo info;
            info.ScreenInfo.CenterLong = Screen.MapCenterLong;
            info.ScreenInfo.CenterLat = Screen.MapCenterLat;
            info.ScreenInfo.MapScale = Screen.MapScale;
            return info;
        }

        /// <summary>
        /// The page turned: the map screen takes the back buffer's new size.
        /// </summary>
        public void OrientateScreen(int width, int height)
        {
            Screen.SetMapScreenSize(width, height);
            Raise(Orientated);
            Raise(ViewChanged);
        }

        /// <summary>
        /// Centres the map on the geo coordinate, keeping the scale.
        /// </summary>
        public void Locate(double centerLong, double centerLat)
        {
            Screen.SetView(centerLong, centerLat, Screen.MapScale);
            Raise(Moved);
            Raise(ViewChanged);
        }

        /// <summary>
        /// Turns the map clockwise by rollAngle and tilts it by pitchAngle, both in radians.
        /// </summary>
        public void SetMapAngle(float rollAngle, float pitchAngle)
        {
            Screen.SetAngle(rollAngle, pitchAngle);
            Raise(ViewChanged);
        }

        /// <summary>
        /// North up, no tilt.
        /// </summary>
        public void ResetAngle()
        {
            SetMapAngle(0, 0);
        }

        #endregion

        #region Moves and zooms

        /// <summary>
        /// A finger moved by (dx, dy) pixels to (x, y): the map point it held stays under it.
        /// </summary>
        public void MoveMap(float dx, float dy, float x, float y)
        {
            double fromLong, fromLat, toLong, toLat;
            Screen.ConvertScreen2DToGeoCoordinate(x - dx, y - dy, out fromLong, out fromLat);
            Screen.ConvertScreen2DToGeoCoordinate(x, y, out toLong, out toLat);
            Screen.SetView(Screen.MapCenterLong + fromLong - toLong, Screen.MapCenterLat + fromLat - toLat, Screen.MapScale);
            Raise(Moved);
            Raise(ViewChanged);
        }

        /// <summary>
        /// Moves the map by (dx, dy) pixels as seen at the screen's centre.
        /// </summary>
        public void MoveMap(float dx, float dy)
        {
            MoveMap(dx, dy, Screen.Map2DScreenCenterX, Screen.Map2DScreenCenterY);
        }

        /// <summary>
        /// Two fingers whose midpoint went from (preX, preY) to (curX, curY) spread by scale: the
        /// map grows by scale and the point under the old midpoint moves under the new one.
        /// </summary>
        public void ZoomMap(double scale, double preX, double preY, double curX, double curY)
        {
            double pointLong, pointLat;
            Screen.ConvertScreen2DToGeoCoordinate(preX, preY, out pointLong, out pointLat);
            Screen.SetView(Screen.MapCenterLong, Screen.MapCenterLat, LimitScale(Screen.MapScale / scale));
            KeepPointAt(pointLong, pointLat, curX, curY);
        }

        /// <summary>
        /// Sets the map scale, keeping the map point at screen pixel (x, y) where it is.
        /// </summary>
        public void ZoomAtPoint(double mapScale, double x, double y)
        {
            ZoomMap(Screen.MapScale / LimitScale(mapScale), x, y, x, y);
        }

        /// <summary>
        /// Sets the map scale about the screen's centre.
        /// </summary>
        public void SetScale(double mapScale)
        {
            LocateAndZoom(Screen.MapCenterLong, Screen.MapCenterLat, mapScale);
        }

        public void LocateAndZoom(double centerLong, double centerLat, double mapScale)
        {
            Screen.SetView(centerLong, centerLat, LimitScale(mapScale));
            Raise(Zoomed);
            Raise(Moved);
            Raise(ViewChanged);
        }

        /// <summary>
        /// The centre and scale that show the geo box whole on the screen; rolled fits it as the
        /// screen shows it turned, else north up.
        /// </summary>
        public Screen.ScreenInfo CalculateLocateAndZoom(int minLong, int minLat, int maxLong, int maxLat, bool rolled)
        {
            return CalculateLocateAndZoom(minLong, minLat, maxLong, maxLat, ((double)minLong + maxLong) / 2, ((double)minLat + maxLat) / 2, rolled);
        }

        /// <summary>
        /// The scale that shows the geo box whole on the screen around the given centre.
        /// </summary>
        public Screen.ScreenInfo CalculateLocateAndZoom(int minLong, int minLat, int maxLong, int maxLat, double centerLong, double centerLat, bool rolled)
        {
            double halfWidth = 0, halfHeight = 0;
            double roll = rolled ? Screen.RollAngle : 0;
            double cos = Math.Cos(roll), sin = Math.Sin(roll);
            foreach (double longitude in new double[] { minLong, maxLong })
            {
                foreach (double latitude in new double[] { minLat, maxLat })
                {
                    double dx = longitude - centerLong;
                    double dy = (latitude - centerLat) * Screen.LAT_STRETCH;
                    halfWidth = Math.Max(halfWidth, Math.Abs(dx * cos + dy * sin));
                    halfHeight = Math.Max(halfHeight, Math.Abs(dy * cos - dx * sin));
                }
            }
            Screen.ScreenInfo info;
            info.CenterLong = centerLong;
            info.CenterLat = centerLat;
            // MapScale is the metres that 100 pixels show.
            info.MapScale = LimitScale(Math.Max(halfWidth * 2 / Screen.MapScreenWidth, halfHeight * 2 / Screen.MapScreenHeight)
                * Screen.METERS_PER_LONG_UNIT * 100);
            return info;
        }

        /// <summary>
        /// The scale that shows the geo box whole on the screen around its centre.
        /// </summary>
        public double CalculateZoom(int minLong, int minLat, int maxLong, int maxLat, bool rolled)
        {
            return CalculateLocateAndZoom(minLong, minLat, maxLong, maxLat, rolled).MapScale;
        }

        /// <summary>
        /// Where the geo point lies in the 3D coordinates of a camera on the viewport (see
        /// GraphicsDeviceExtension), whole pixels when round.
        /// </summary>
        public void ConvertGeoCoordinateToScreen3DXY(int longitude, int latitude, ref float x, ref float y, Viewport viewport, bool round)
        {
            Screen.ConvertGeoCoordinateToScreen3DXY(longitude, latitude, out x, out y);
            float ratio = (float)viewport.Height / Screen.MapScreenHeight;
            x *= ratio;
            y *= ratio;
            if (round)
            {
                x = (float)Math.Round(x);
                y = (float)Math.Round(y);
            }
        }

        /// <summary>
        /// Moves the map so that the geo point lies at screen pixel (x, y).
        /// </summary>
        private void KeepPointAt(double longitude, double latitude, double x, double y)
        {
            double atLong, atLat;
            Screen.ConvertScreen2DToGeoCoordinate(x, y, out atLong, out atLat);
            Screen.SetView(Screen.MapCenterLong + longitude - atLong, Screen.MapCenterLat + latitude - atLat, Screen.MapScale);
            Raise(Zoomed);
            Raise(Moved);
            Raise(ViewChanged);
        }

        /// <summary>
        /// Scales between the finest and the coarsest block level's.
        /// </summary>
        private static double LimitScale(double mapScale)
        {
            return Math.Max(TeleRule.Levels[0].MinMapScale, Math.Min(TeleRule.Levels[TeleRule.Levels.Length - 1].MaxMapScale, mapScale));
        }

        #endregion

        #region Matrices

        /// <summary>
        /// View matrix of a camera zDistance in front of the map plane that draws the plane's
        /// origin at 3D point (x, y), turned by rollAngle and tilted by pitchAngle.
        /// </summary>
        public static Matrix GetViewMatrix(float x, float y, float zDistance, float pitchAngle, float rollAngle)
        {
            return Matrix.CreateTranslation(x, y, 0)
                * Matrix.CreateRotationZ(-rollAngle)
                * Matrix.CreateRotationX(-pitchAngle)
                * Matrix.CreateLookAt(new Vector3(0, 0, zDistance), Vector3.Zero, Vector3.Up);
        }

        /// <summary>
        /// The 90-degree perspective the map is seen with, for the given aspect ratio.
        /// </summary>
        internal static Matrix GetProjectionMatrix(float aspectRatio)
        {
            return Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver2, aspectRatio, NEAR_PLANE, FAR_PLANE);
        }

        /// <summary>
        /// View matrix for 3D coordinates multiplied by zoom.
        /// </summary>
        public Matrix GetGeoCoordinateViewMatrix(double zoom)
        {
            return Matrix.CreateScale((float)zoom)
                * GetViewMatrix(0, 0, Screen.MapScreenHeight / 2f, Screen.PitchAngle, Screen.RollAngle);
        }

        public Matrix GetGeoCoordinateViewMatrix()
        {
            return GetGeoCoordinateViewMatrix(1.0);
        }

        public Matrix GetGeoCoordinateProjectionMatrix()
        {
            return GetProjectionMatrix(Screen.AspectRatio);
        }

        /// <summary>
        /// The part of the device viewport the map screen covers, from its top-left corner.
        /// </summary>
        public Viewport GetDeviceViewportCousin(Viewport viewport)
        {
            viewport.Width = Screen.MapScreenWidth;
            viewport.Height = Screen.MapScreenHeight;
            return viewport;
        }

        #endregion
    }
}
