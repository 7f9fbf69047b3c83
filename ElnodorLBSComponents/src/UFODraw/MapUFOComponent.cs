/*
 * Draws the current-position marker, a centre texture with a black border texture over it, at a
 * converted geographic point. OnPositionChanged converts each incoming GeoCoordinate through an
 * IGPSEncrypter and drops results outside CoordinateSystem's range. Otherwise it stores the point,
 * marks it present and valid or invalid, and raises UFOChanged. While valid, the centre is tinted
 * a fixed green; while invalid, a flashing grey at half alpha. The class is its own drawer. Its
 * effect's view and projection follow the screen's pitch and roll, refreshed on load, on
 * ScreenChanged and on device updates. Reset hides the marker.
 */
namespace Elnodor.LBS.Components.UFODraw
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Elnodor.WindowsPhone;
    using Elnodor.WindowsPhone.Component;
    using IDrawable = Elnodor.WindowsPhone.Component.IDrawable;
    using Elnodor.WindowsPhone.Device.Location;
    using Elnodor.WindowsPhone.Draw;
    using Elnodor.WindowsPhone.Location;
    using System;
    using System.Device.Location;

    public class MapUFOComponent : AbstractDrawer, IDrawable
    {
        private ColorFlashAnimation m_gpsStarUnencryptAnimation = new ColorFlashAnimation();
        private IGPSEncrypter IGPSEncrypter = new HWInfoWrapperGPSEncrypt();
        private Map m_map;
        private Screen m_screen;
        private Texture2D m_gpsStarCrossTexture;
        private Texture2D m_gpsStarCenterTexture;
        private Vector3 m_gpsStarCrossColor;
        private Vector3 m_gpsStarCenterColor;
        private Vector3 m_gpsStarUnencryptedCenterColor;
        private Vector2 m_gpsStartOffset;
        private BasicEffect m_effect;
        private Matrix33 m_matrix;
        private Color m_validColor;
        private bool m_needRedraw;
        private bool m_isValid;
        private Point m_location;
        private bool m_hasFlags;
        /// <summary>
        /// Two-dimensional screen position, recomputed on each draw.
        /// </summary>
        private Vector2 ScreenLocation;
        /// <summary>
        /// The last accepted converted point, with X and Y in the order the converter's out
        /// parameters produce them.
        /// </summary>
        public Point Coordinate
        {
            get { return this.m_location; }
        }

        public MapUFOComponent(Map map)
        {
            this.m_map = map;
            this.m_screen = this.m_map.Screen;
        }

        private void DrawGPSStar(GameTimerEventArgs e)
        {
            // Nothing is drawn until a position has been accepted.
            if (!this.m_hasFlags)
            {
                return;
            }

            Vector2 vector = default(Vector2);
            this.m_map.ConvertGeoCoordinateToScreen3DXY(this.m_location.X, this.m_location.Y, ref vector.X, ref vector.Y, this.GraphicsDevice.Viewport, false);
            this.m_screen.ConvertGeoCoordinateToScreen2DXY(this.m_location.X, this.m_location.Y, ref this.ScreenLocation.X, ref this.ScreenLocation.Y, false);
            // The offset is minus half the border texture's size, so a 40×40 texture is moved by
            // (−20, −20) and centred on the point.
            vector += this.m_gpsStartOffset;
            this.SpriteBatch.End();
            if (this.m_isValid)
            {
                this.m_effect.DiffuseColor = this.m_gpsStarCenterColor;
            }
            else
            {
                // The flash animation advances only while the position is invalid. Half alpha
                // applies to the centre texture alone, since alpha is reset to 1 before the border
                // is drawn.
                this.m_gpsStarUnencryptAnimation.Update(e);
                this.m_effect.Alpha = 0.5f;
                this.m_effect.DiffuseColor = this.m_gpsStarUnencryptAnimation.CurrentColor.ToVector3();
            }

            this.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, SamplerState.LinearClamp, DepthStencilState.None, RasterizerState.CullNone, this.m_effect);
            this.SpriteBatch.Draw(this.m_gpsStarCenterTexture, vector, Color.White);
            this.SpriteBatch.End();
            this.m_effect.Alpha = 1f;

            this.m_effect.DiffuseColor = this.m_gpsStarCrossColor;
            this.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, SamplerState.LinearClamp, DepthStencilState.None, RasterizerState.CullNone, this.m_effect);
            this.SpriteBatch.Draw(this.m_gpsStarCrossTexture, vector, Color.White);
            this.SpriteBatch.End();
            this.SpriteBatch.Begin();
        }

        public AbstractDrawer GetDrawer()
        {
            return this;
        }

        protected override bool NeedRedraw()
        {
            return this.m_needRedraw;
        }

        public override void OnDraw(GameTimerEventArgs e)
        {
            this.DrawGPSStar(e);
        }

        public override void OnLoadContent(EventArgs e)
        {
            this.m_gpsStarCrossTexture = this.Content.Load<Texture2D>("Control/CurPosition-border");
            this.m_gpsStarCenterTexture = this.Content.Load<Texture2D>("Control/CurPosition-center");
            this.m_gpsStartOffset.X = -this.m_gpsStarCrossTexture.Width / 2;
            this.m_gpsStartOffset.Y = -this.m_gpsStarCrossTexture.Height / 2;
            this.m_effect = new BasicEffect(this.GraphicsDevice);
            this.m_effect.TextureEnabled = true;
            this.m_validColor = Color.FromNonPremultiplied(0x20, 200, 0x20, 0xe0);
            this.m_gpsStarCenterColor = this.m_validColor.ToVector3();
            this.m_gpsStarUnencryptedCenterColor = Color.Gray.ToVector3();
            this.m_gpsStarCrossColor = Color.Black.ToVector3();
            // The flash runs between two greys of different brightness and alpha.
            this.m_gpsStarUnencryptAnimation.SetColor(Color.FromNonPremultiplied(100, 100, 100, 100), Color.FromNonPremultiplied(200, 200, 200, 200), 1.5f);
            this.m_effect.View = this.GraphicsDevice.GetViewMatrix(this.m_screen.PitchAngle, this.m_screen.RollAngle);
            this.m_effect.Projection = this.GraphicsDevice.GetProjectionMatrix();
            // The view and projection follow later pitch or roll changes of the screen.
            this.m_screen.ScreenChanged += (o, args) =>
            {
                this.m_effect.View = this.GraphicsDevice.GetViewMatrix(this.m_screen.PitchAngle, this.m_screen.RollAngle);
                this.m_effect.Projection = this.GraphicsDevice.GetProjectionMatrix();
            };
        }

        public override void OnDeviceAndRenderTargetUpdated()
        {
            // Device updates before content has loaded are ignored, because the effect does not
            // exist yet.
            if (this.m_effect == null)
            {
                return;
            }
            this.m_effect.World = Matrix.Identity;
            this.m_effect.View = this.GraphicsDevice.GetViewMatrix(this.m_screen.PitchAngle, this.m_screen.RollAngle);
            this.m_effect.Projection = this.GraphicsDevice.GetProjectionMatrix();
            this.m_matrix = Matrix33.Create2DTo3DTranslation(this.m_screen.MapScreenWidth, this.m_screen.MapScreenHeight) * Matrix33.CreateTranslation(this.m_gpsStartOffset);
        }

        public void OnPositionChanged(GeoCoordinate coordinate, bool initializing)
        {
            Point location;
            this.IGPSEncrypter.TryConvertToMarCoordinate(coordinate, out location.X, out location.Y);
            // An out-of-range result leaves the location and the flags unchanged and raises no event.
            if (!CoordinateSystem.JudgeGeoCoordinateWithinRange(location.X, location.Y))
            {
                return;
            }
            this.m_location = location;
            this.m_hasFlags = true;
            // The marker counts as valid only for a known coordinate outside initialization. An
            // invalid position is still drawn, but with the flashing tint.
            this.m_isValid = !coordinate.IsUnknown && !initializing;
            this.RaiseUFOChanged(this.m_location);
        }

        /// <summary>
        /// Hides the marker. The stored point stays, so Coordinate still returns the last accepted
        /// position.
        /// </summary>
        public void Reset()
        {
            this.m_hasFlags = false;
            this.m_isValid = false;
        }

        private void RaiseUFOChanged(Point coordinate)
        {
            // The handler is copied to a local before the null check, so an unsubscribe between
            // the check and the call cannot invoke null.
            EventHandler<GeoCoordinateEventArgs<Point>> ufoChanged = this.UFOChanged;
            if (ufoChanged != null)
            {
                ufoChanged(this, new GeoCoordinateEventArgs<Point>(coordinate));
            }
        }

        public event EventHandler<GeoCoordinateEventArgs<Point>> UFOChanged;
    }
}
