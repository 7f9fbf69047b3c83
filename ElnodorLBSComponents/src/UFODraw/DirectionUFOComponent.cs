/*
 * Draws a UFO texture at a geographic point on the map. The marker turns by a heading angle, or by
 * the screen's roll angle when AlwaysNorth is set. SetUFOLocationInfo and SetUFOAngleInfo each
 * store their data in the nested drawer, raise a presence flag and request a redraw. The drawer
 * draws only when the component is enabled and both flags are set. Reset lowers both flags, hiding
 * the marker until both values are supplied again. Each draw ends the caller's SpriteBatch, draws
 * through a BasicEffect with the screen's pitch and roll view in a clipped viewport, then restores
 * the viewport and restarts a default batch.
 */
namespace Elnodor.LBS.Components.UFODraw
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Elnodor.WindowsPhone;
    using Elnodor.WindowsPhone.Component;
    using IDrawable = Elnodor.WindowsPhone.Component.IDrawable;
    using Elnodor.WindowsPhone.Draw;
    using Elnodor.WindowsPhone.Location;
    using System;

    public class DirectionUFOComponent : IDrawable
    {
        private Map m_map;
        private UFODrawer m_ufoDrawer;

        public DirectionUFOComponent(Map map)
        {
            if (map == null)
            {
                throw new ArgumentNullException("map");
            }
            this.m_map = map;
            this.m_ufoDrawer = new UFODrawer(this);
            // The component starts enabled.
            this.Enabled = true;
        }

        public AbstractDrawer GetDrawer()
        {
            return this.m_ufoDrawer;
        }

        /// <summary>
        /// Clears only the presence flags. The stored location, angle and redraw request stay, so
        /// new calls to the setters bring the marker back.
        /// </summary>
        public void Reset()
        {
            this.m_ufoDrawer.HasLocationFlags = false;
            this.m_ufoDrawer.HasAngleFlags = false;
        }

        /// <summary>
        /// Caches cos and sin beside the angle so OnDraw reuses them outside always-north mode. NaN
        /// is rejected with ArgumentException before anything is stored.
        /// </summary>
        public void SetUFOAngleInfo(float radians)
        {
            if (float.IsNaN(radians))
            {
                throw new ArgumentException("弧度赋予NaN了。");
            }
            this.m_ufoDrawer.m_drawAngleData = new UFODrawer.DrawAngleData { Angle = radians, Cos = Math.Cos((double)radians), Sin = Math.Sin((double)radians) };
            this.m_ufoDrawer.HasAngleFlags = true;
            this.m_ufoDrawer.m_needDraw = true;
        }

        public void SetUFOLocationInfo(int longitude, int latitude)
        {
            this.m_ufoDrawer.m_drawLocationData = new UFODrawer.DrawLocationData { Longitude = longitude, Latitude = latitude };
            this.m_ufoDrawer.HasLocationFlags = true;
            this.m_ufoDrawer.m_needDraw = true;
        }

        /// <summary>
        /// Read at draw time. Setting it does not request a redraw.
        /// </summary>
        public bool AlwaysNorth
        {
            get
            {
                return this.m_ufoDrawer.m_alwaysNorthFlags;
            }
            set
            {
                this.m_ufoDrawer.m_alwaysNorthFlags = value;
            }
        }

        public bool Enabled { get; set; }

        private class UFODrawer : AbstractDrawer
        {
            private Map m_map;
            private Screen m_screen;
            private BasicEffect m_effect;
            private DirectionUFOComponent m_host;
            private Texture2D m_ufoBackgroundTexture;
            /// <summary>
            /// Lock held while HasFlags is recomputed from the two presence flags.
            /// </summary>
            private object m_hasFlagsLocker = new object();
            private Vector3 m_backgroundColor;
            private Point m_ufoBackgroundOffset;
            /// <summary>
            /// The host writes these public fields directly; OnDraw reads them.
            /// </summary>
            public bool m_alwaysNorthFlags;
            public DrawLocationData m_drawLocationData;
            public DrawAngleData m_drawAngleData;
            public bool m_needDraw;
            private bool m_hasLocationFlags;
            private bool m_hasAngleFlags;

            public UFODrawer(DirectionUFOComponent host)
            {
                this.m_host = host;
                this.m_map = host.m_map;
                this.m_screen = m_map.Screen;
            }

            protected override bool NeedRedraw()
            {
                // m_needDraw is cleared only at the end of a completed draw. Early returns for a
                // disabled host or missing flags leave it set.
                return this.m_needDraw;
            }

            public override void OnDraw(GameTimerEventArgs e)
            {
                if (!m_host.Enabled)
                {
                    return;
                }

                if (!this.HasFlags)
                {
                    return;
                }

                // Each shared field is read once into a local, and the rest of the method works
                // from those copies.
                bool alwayNorth = this.m_alwaysNorthFlags;
                DrawLocationData drawLocationData = this.m_drawLocationData;
                DrawAngleData drawAngleData = this.m_drawAngleData;
                int longitude = drawLocationData.Longitude;
                int latitude = drawLocationData.Latitude;
                float mapRotationAngle = drawAngleData.Angle;
                float roll = this.m_screen.RollAngle;
                float pitch = this.m_screen.PitchAngle;
                double cos;
                double sin;

                if (alwayNorth)
                {
                    // In always-north mode the marker follows the screen roll instead of the
                    // stored heading, so cos and sin are recomputed from roll.
                    mapRotationAngle = roll;
                    cos = Math.Cos(mapRotationAngle);
                    sin = Math.Sin(mapRotationAngle);
                }
                else
                {
                    cos = drawAngleData.Cos;
                    sin = drawAngleData.Sin;
                }

                float x, y;
                this.m_screen.ConvertGeoCoordinateToScreen3DXY(longitude, latitude, out x, out y);

                Vector2 start = new Vector2(x, y);
                // Rotates the half-size texture offset by the drawing angle. Subtracting it from
                // the screen point then keeps the sprite's centre on that point, because the
                // sprite rotates about its top-left corner (origin Vector2.Zero). For a 64×64
                // texture at angle 0 the corner is start − (32, 32). At π/2 the offset becomes
                // (−32, 32), so the corner is (start.X + 32, start.Y − 32).
                x = (float)(this.m_ufoBackgroundOffset.X * cos - this.m_ufoBackgroundOffset.Y * sin);
                y = (float)(this.m_ufoBackgroundOffset.X * sin + this.m_ufoBackgroundOffset.Y * cos);

                // The caller's batch is ended because drawing through a custom effect needs its
                // own Begin/End pair.
                this.SpriteBatch.End();

                Microsoft.Xna.Framework.Graphics.Viewport viewport0 = GraphicsDevice.Viewport;
                // Any part of the map's viewport past the device viewport's right or bottom edge
                // is trimmed. With a device width of 480 and a viewport at X 100 that is 480 wide,
                // v = 100 and the width becomes 380.
                Microsoft.Xna.Framework.Graphics.Viewport viewport = this.m_map.GetDeviceViewportCousin(viewport0);
                int v = viewport.X + viewport.Width - viewport0.Width;
                if (v > 0)
                {
                    viewport.Width -= v;
                }
                int u = viewport.Y + viewport.Height - viewport0.Height;
                if (u > 0)
                {
                    viewport.Height -= u;
                }
                this.GraphicsDevice.Viewport = viewport;

                this.m_effect.DiffuseColor = this.m_backgroundColor;
                this.m_effect.View = this.GraphicsDevice.GetViewMatrix(pitch, roll);
                this.m_effect.Projection = this.GraphicsDevice.GetProjectionMatrix();

                this.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, SamplerState.LinearClamp, DepthStencilState.None, RasterizerState.CullNone, this.m_effect);
                this.SpriteBatch.Draw(this.m_ufoBackgroundTexture, new Vector2(start.X - x, start.Y - y), null, Color.White, mapRotationAngle, Vector2.Zero, 1f, SpriteEffects.FlipVertically, 0);
                this.SpriteBatch.End();

                // Restores the device viewport and reopens a default batch, so the caller finds
                // the SpriteBatch in the state it expects.
                this.GraphicsDevice.Viewport = viewport0;

                this.SpriteBatch.Begin();

                this.m_needDraw = false;
            }

            public override void OnLoadContent(EventArgs e)
            {
                // The effect starts from the current pitch and roll. OnDraw sets the view again
                // every frame.
                this.m_effect = new BasicEffect(this.GraphicsDevice);
                this.m_effect.World = Matrix.Identity;
                this.m_effect.View = this.GraphicsDevice.GetViewMatrix(this.m_screen.PitchAngle, this.m_screen.RollAngle);
                this.m_effect.Projection = this.GraphicsDevice.GetProjectionMatrix();
                this.m_effect.TextureEnabled = true;

                this.m_ufoBackgroundTexture = this.Content.Load<Texture2D>(@"UFO\ufo");
                // Half the texture size, used as the pivot offset in OnDraw.
                this.m_ufoBackgroundOffset.X = m_ufoBackgroundTexture.Width / 2;
                this.m_ufoBackgroundOffset.Y = m_ufoBackgroundTexture.Height / 2;

                this.m_backgroundColor = Color.White.ToVector3();
            }

            public bool HasLocationFlags
            {
                get
                {
                    return this.m_hasLocationFlags;
                }
                // Does nothing when the value is unchanged. HasFlags becomes true only once both
                // flags are true, and false as soon as either is cleared.
                set
                {
                    if (this.m_hasLocationFlags == value)
                    {
                        return;
                    }
                    this.m_hasLocationFlags = value;

                    lock (this.m_hasFlagsLocker)
                    {
                        if (this.m_hasLocationFlags)
                        {
                            if (this.m_hasAngleFlags)
                            {
                                this.HasFlags = true;
                            }
                        }
                        else
                        {
                            this.HasFlags = false;
                        }
                    }
                }
            }

            public bool HasAngleFlags
            {
                get
                {
                    return this.m_hasAngleFlags;
                }
                set
                {
                    if (this.m_hasAngleFlags == value)
                    {
                        return;
                    }
                    this.m_hasAngleFlags = value;
                    lock (this.m_hasFlagsLocker)
                    {
                        if (this.m_hasAngleFlags)
                        {
                            if (this.m_hasLocationFlags)
                            {
                                this.HasFlags = true;
                            }
                        }
                        else
                        {
                            this.HasFlags = false;
                        }
                    }
                }
            }

            /// <summary>
            /// The gate that OnDraw checks before drawing.
            /// </summary>
            private bool HasFlags;

            public struct DrawAngleData
            {
                /// <summary>
                /// Sin and Cos come from Angle in SetUFOAngleInfo.
                /// </summary>
                public double Sin;
                public double Cos;
                public float Angle;
            }

            public struct DrawLocationData
            {
                public int Longitude;
                public int Latitude;
            }
        }
    }
}
