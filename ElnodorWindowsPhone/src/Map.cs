using System;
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

        public Screen Screen { get; private set; }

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
