using System;
using System.Collections.Generic;
using System.IO.IsolatedStorage;

namespace Elnodor.WindowsPhone
{
    /// <summary>
    /// The map's screen: its centre, scale, angles and size, and the projections between geo
    /// coordinates (1/2560 arc-second), the 3D plane and screen pixels.
    /// <para>MapScale is the ground length in metres that 100 pixels span. Longitude and latitude
    /// units are drawn at the fixed ratio the map data uses (85276 m per degree of longitude,
    /// LAT_STRETCH times that per degree of latitude).</para>
    /// <para>3D coordinates are pixels on the map plane from the screen centre, x east and y north.
    /// The plane is turned clockwise by RollAngle and tilted back by PitchAngle (both radians) and
    /// seen from MapScreenHeight / 2 in front with a 90-degree field of view, so an untilted point
    /// lands on the pixel its 3D coordinates give. 2D coordinates are screen pixels from the
    /// top-left corner, y down.</para>
    /// </summary>
    public class Screen
    {
        /// <summary>
        /// A view of the map: its centre (geo units) and scale.
        /// </summary>
        public struct ScreenInfo
        {
            public double CenterLong;
            public double CenterLat;
            public double MapScale;
        }

        #region Constants

        /// <summary>
        /// Metres per geo unit of longitude.
        /// </summary>
        public const double METERS_PER_LONG_UNIT = 85276.0 / 9216000.0;

        /// <summary>
        /// Drawn length of a latitude unit over that of a longitude unit; block data draws y at
        /// 0.8673014681739293 of x over 3:2 blocks, which is the same ratio.
        /// </summary>
        public const double LAT_STRETCH = 1.300952202260894;

        /// <summary>
        /// MapScale gives the metres spanned by this many pixels.
        /// </summary>
        private const double SCALE_PIXELS = 100.0;

        private const double DEFAULT_CENTER_LONG = 113.792485100544 * 10000000;
        private const double DEFAULT_CENTER_LAT = 38.44566130176 * 10000000;
        private const double DEFAULT_MAP_SCALE = 2000;

        #endregion

        #region Fields

        private double m_mapCenterLong = DEFAULT_CENTER_LONG;
        private double m_mapCenterLat = DEFAULT_CENTER_LAT;
        private double m_mapScale = DEFAULT_MAP_SCALE;
        private float m_rollAngle;
        private float m_pitchAngle;
        private int m_mapScreenWidth = 480;
        private int m_mapScreenHeight = 800;

        #endregion

        #region Events

        /// <summary>
        /// Raised after any change of centre, scale, angle or size.
        /// </summary>
        public event EventHandler ScreenChanged;

        public event EventHandler ScreenSizeChanged;

        public event EventHandler RollChanged;

        #endregion

        #region Properties

        public double MapCenterLong
        {
            get { return m_mapCenterLong; }
        }

        public double MapCenterLat
        {
            get { return m_mapCenterLat; }
        }

        public double MapScale
        {
            get { return m_mapScale; }
        }

        /// <summary>
        /// Clockwise turn of the map on the screen, in radians; at 0 north is up.
        /// </summary>
        public float RollAngle
        {
            get { return m_rollAngle; }
        }

        /// <summary>
        /// Backward tilt of the map plane, in radians; 0 looks straight down.
        /// </summary>
        public float PitchAngle
        {
            get { return m_pitchAngle; }
        }

        public int MapScreenWidth
        {
            get { return m_mapScreenWidth; }
        }

        public int MapScreenHeight
        {
            get { return m_mapScreenHeight; }
        }

        public float AspectRatio
        {
            get { return (float)m_mapScreenWidth / m_mapScreenHeight; }
        }

        /// <summary>
        /// Pixels per geo unit of longitude at the current scale.
        /// </summary>
        internal double PixelsPerLongUnit
        {
            get { return SCALE_PIXELS * METERS_PER_LONG_UNIT / m_mapScale; }
        }

        /// <summary>
        /// The screen's centre, in pixels from its top-left corner.
        /// </summary>
        public float Map2DScreenCenterX
        {
            get { return m_mapScreenWidth / 2f; }
        }

        public float Map2DScreenCenterY
        {
            get { return m_mapScreenHeight / 2f; }
        }

        public double MapLBLong { get { return CornerLong(0, m_mapScreenHeight); } }
        public double MapLBLat { get { return CornerLat(0, m_mapScreenHeight); } }
        public double MapLTLong { get { return CornerLong(0, 0); } }
        public double MapLTLat { get { return CornerLat(0, 0); } }
        public double MapRBLong { get { return CornerLong(m_mapScreenWidth, m_mapScreenHeight); } }
        public double MapRBLat { get { return CornerLat(m_mapScreenWidth, m_mapScreenHeight); } }
        public double MapRTLong { get { return CornerLong(m_mapScreenWidth, 0); } }
        public double MapRTLat { get { return CornerLat(m_mapScreenWidth, 0); } }

        /// <summary>
        /// 表现模式（地图页面按系统设置给出）。
        /// </summary>
        public PresentationMode PresentationMode { get; set; }

        #endregion

        #region Creation

        /// <summary>
        /// The screens made, by name.
        /// </summary>
        public static readonly Dictionary<string, Screen> Screens = new Dictionary<string, Screen>();

        /// <summary>
        /// The map's screen of that name. firstRunning is true when no screen of that name was made
        /// on this phone before (the app's first start); the name is then kept in the settings.
        /// </summary>
        public static Screen CreateScreen(string name, out bool firstRunning)
        {
            IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;
            string key = "Screen." + name;
            firstRunning = !settings.Contains(key);
            if (firstRunning)
            {
                settings[key] = true;
                settings.Save();
            }
            Screens[name] = new Screen();
            return Screens[name];
        }

        #endregion

        #region Changes

        /// <summary>
        /// Moves and zooms the screen.
        /// </summary>
        internal void SetView(double centerLong, double centerLat, double mapScale)
        {
            m_mapCenterLong = centerLong;
            m_mapCenterLat = centerLat;
            m_mapScale = mapScale;
            Raise(ScreenChanged);
        }

        /// <summary>
        /// Turns and tilts the screen; RollChanged is raised when the roll changes.
        /// </summary>
        internal void SetAngle(float rollAngle, float pitchAngle)
        {
            bool rollChanged = rollAngle != m_rollAngle;
            m_rollAngle = rollAngle;
            m_pitchAngle = pitchAngle;
            if (rollChanged)
            {
                Raise(RollChanged);
            }
            Raise(ScreenChanged);
        }

        public void SetMapScreenSize(int width, int height)
        {
            m_mapScreenWidth = width;
            m_mapScreenHeight = height;
            Raise(ScreenSizeChanged);
            Raise(ScreenChanged);
        }

        private void Raise(EventHandler handler)
        {
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        #endregion

        #region Geo and 3D

        public double LongToScreen3DX(double longitude)
        {
            return (longitude - m_mapCenterLong) * PixelsPerLongUnit;
        }

        public double LatToScreen3DY(double latitude)
        {
            return (latitude - m_mapCenterLat) * LAT_STRETCH * PixelsPerLongUnit;
        }

        public void ConvertGeoCoordinateToScreen3DXY(double longitude, double latitude, out float x, out float y)
        {
            x = (float)LongToScreen3DX(longitude);
            y = (float)LatToScreen3DY(latitude);
        }

        /// <summary>
        /// Pixels that a longitude distance spans at the current scale.
        /// </summary>
        public double GetScreenXDistance(double longDistance)
        {
            return longDistance * PixelsPerLongUnit;
        }

        /// <summary>
        /// Longitude distance that a pixel distance spans at the current scale.
        /// </summary>
        public double GetLongDistance(double screenDistance)
        {
            return screenDistance / PixelsPerLongUnit;
        }

        /// <summary>
        /// The geo coordinate turned with the screen: x runs along the screen's width and y up its
        /// height, both in geo units of longitude from the centre.
        /// </summary>
        public void RollMinusRotateGeoProcess(double longitude, double latitude, out double x, out double y)
        {
            double dx = longitude - m_mapCenterLong;
            double dy = (latitude - m_mapCenterLat) * LAT_STRETCH;
            double cos = Math.Cos(m_rollAngle);
            double sin = Math.Sin(m_rollAngle);
            x = dx * cos + dy * sin;
            y = dy * cos - dx * sin;
        }

        #endregion

        #region 3D and 2D

        public void ConvertScreen3DToScreen2D(float x3D, float y3D, out float x, out float y)
        {
            double cos = Math.Cos(m_rollAngle);
            double sin = Math.Sin(m_rollAngle);
            double rolledX = x3D * cos + y3D * sin;
            double rolledY = y3D * cos - x3D * sin;
            double eye = m_mapScreenHeight / 2.0;
            double perspective = eye / (eye + rolledY * Math.Sin(m_pitchAngle));
            x = (float)(m_mapScreenWidth / 2.0 + rolledX * perspective);
            y = (float)(eye - rolledY * Math.Cos(m_pitchAngle) * perspective);
        }

        /// <summary>
        /// The point of the map plane, in 3D coordinates, seen at screen pixel (x, y).
        /// </summary>
        private void ConvertScreen2DToScreen3D(double x, double y, out double x3D, out double y3D)
        {
            double eye = m_mapScreenHeight / 2.0;
            double px = x - m_mapScreenWidth / 2.0;
            double py = eye - y;
            double rolledY = py * eye / (eye * Math.Cos(m_pitchAngle) - py * Math.Sin(m_pitchAngle));
            double rolledX = px * (eye + rolledY * Math.Sin(m_pitchAngle)) / eye;
            double cos = Math.Cos(m_rollAngle);
            double sin = Math.Sin(m_rollAngle);
            x3D = rolledX * cos - rolledY * sin;
            y3D = rolledX * sin + rolledY * cos;
        }

        #endregion

        #region Geo and 2D

        public void ConvertGeoCoordinateToScreen2DXY(double longitude, double latitude, out float x, out float y)
        {
            ConvertScreen3DToScreen2D((float)LongToScreen3DX(longitude), (float)LatToScreen3DY(latitude), out x, out y);
        }

        /// <summary>
        /// As the four-argument form; round gives whole pixels, for sprites drawn at the point.
        /// </summary>
        public void ConvertGeoCoordinateToScreen2DXY(double longitude, double latitude, out float x, out float y, bool round)
        {
            ConvertGeoCoordinateToScreen2DXY(longitude, latitude, out x, out y);
            if (round)
            {
                x = (float)Math.Round(x);
                y = (float)Math.Round(y);
            }
        }

        public void ConvertGeoCoordinateToScreen2DXY(int longitude, int latitude, ref float x, ref float y)
        {
            ConvertGeoCoordinateToScreen2DXY((double)longitude, (double)latitude, out x, out y);
        }

        public void ConvertGeoCoordinateToScreen2DXY(int longitude, int latitude, ref float x, ref float y, bool round)
        {
            ConvertGeoCoordinateToScreen2DXY((double)longitude, (double)latitude, out x, out y, round);
        }

        public void ConvertScreen2DToGeoCoordinate(double x, double y, out double longitude, out double latitude)
        {
            double x3D, y3D;
            ConvertScreen2DToScreen3D(x, y, out x3D, out y3D);
            longitude = m_mapCenterLong + x3D / PixelsPerLongUnit;
            latitude = m_mapCenterLat + y3D / (PixelsPerLongUnit * LAT_STRETCH);
        }

        /// <summary>
        /// Whether the geo coordinate is seen on the screen.
        /// </summary>
        public bool JudgeGeoCoordinateWithinRange(double longitude, double latitude)
        {
            float x, y;
            ConvertGeoCoordinateToScreen2DXY(longitude, latitude, out x, out y);
            return x >= 0 && x <= m_mapScreenWidth && y >= 0 && y <= m_mapScreenHeight;
        }

        private double CornerLong(double x, double y)
        {
            double longitude, latitude;
            ConvertScreen2DToGeoCoordinate(x, y, out longitude, out latitude);
            return longitude;
        }

        private double CornerLat(double x, double y)
        {
            double longitude, latitude;
            ConvertScreen2DToGeoCoordinate(x, y, out longitude, out latitude);
            return latitude;
        }

        #endregion
    }
}
