/*
 * Draws a compass texture inside a set region, rotated about its own centre by the map screen's
 * roll angle. The texture is loaded in OnLoadContent, which also fixes the rotation origin at half
 * the texture size. Drawing happens only while Enabled is true.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Elnodor.WindowsPhone;
using Elnodor.WindowsPhone.Component;
using System;
using System.Windows;

namespace Elnodor.LBS.Components.Compass
{
    /// <summary>
    /// A very ugly compass
    /// </summary>
    public class UglyCompassComponent : AbstractDrawer, IDrawable
    {
        private Texture2D m_compassTexture;

        private Elnodor.WindowsPhone.Screen m_screen;

        /// <summary>
        /// Half the texture size in pixels, using integer division, so a 65x64 texture gives
        /// (32,32). It stays zero until OnLoadContent runs, which is why that method shifts the
        /// draw region again.
        /// </summary>
        private Vector2 m_offset;

        private string m_compassTextureAsset;

        /// <summary>
        /// The location if drawer
        /// </summary>
        public Rectangle Region 
        {
            get { return m_region; } 
            set 
            { 
                // The draw rectangle is shifted by the origin so the rotated texture centre sits
                // half a texture in from Region's corner; for example, a region at (10,20) with a
                // 64x64 texture draws at (42,52).
                m_drawRegion = m_region = value;
                m_drawRegion.Offset((int)m_offset.X, (int)m_offset.Y);
            }
        }

        public bool Enabled { get; set; }

        private Rectangle m_region;

        private Rectangle m_drawRegion;

        /// <summary>
        /// Initialize.
        /// </summary>
        /// <param name="compassTextureAsset"></param>
        public UglyCompassComponent(Elnodor.WindowsPhone.Map map, string compassTextureAsset = "Control/Locate/compass")
        {
            m_screen = map.Screen;
            m_compassTextureAsset = compassTextureAsset;
        }

        protected override bool NeedRedraw()
        {
            return false;
        }

        public override void OnDraw(GameTimerEventArgs e)
        {
            if (Enabled)
            {
                SpriteBatch.Draw(m_compassTexture, m_drawRegion,
                       null, Color.White, m_screen.RollAngle,
                       m_offset, SpriteEffects.None, 0.0f);
            }
        }

        public override void OnLoadContent(EventArgs e)
        {
            m_compassTexture = Content.Load<Texture2D>(m_compassTextureAsset);
            m_offset.X = m_compassTexture.Width / 2;
            m_offset.Y = m_compassTexture.Height / 2;
            m_drawRegion.Offset((int)m_offset.X, (int)m_offset.Y);
        }

        public Elnodor.WindowsPhone.Component.AbstractDrawer GetDrawer()
        {
            return this;
        }
    }
}
