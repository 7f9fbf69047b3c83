using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Elnodor.LBS.Components;
using Elnodor.WindowsPhone;
using Elnodor.WindowsPhone.Component;
using Elnodor.WindowsPhone.Constant;
using Elnodor.WindowsPhone.Text;
using System;
using System.Linq;
using System.Windows;

namespace Elnodor.LBS.Components
{
    /// <summary>
    /// Switch item base on <see cref="SimpleDGComponent"/>, bind with a text <see cref="m_texture"/>.
    /// The item can only draw itself in 2d.
    /// </summary>
    public class RGSwitchItem : SimpleDGComponent
    {
        #region Sub-Class RedrawAction _Gray & _Selected
        /// <summary>
        /// Background drawer for the unselected state: the accent color while pressed,
        /// half-transparent black otherwise.
        /// </summary>
        private class _Gray : SimpleDGItem
        {
            private static Color s_containerColor;

            static _Gray()
            {
                Color temp = Color.Black;
                // Black with alpha 0x80 out of 0xFF, so content behind the item shows through at
                // about half strength.
                s_containerColor = new Color(temp.R, Color.Black.G, Color.Black.B, (byte)0x80);
            }

            /// <summary>
            /// Returning true redraws on every frame, so press and release show without any extra
            /// trigger.
            /// </summary>
            public override bool NeedRedraw()
            {
                return true;
            }

            public override void OnDrawPress(GameTimerEventArgs e, Rectangle region)
            {
                base.OnDrawPress(e, region);
            }

            public override void OnDrawUnpress(GameTimerEventArgs e, Rectangle region)
            {
                base.OnDrawUnpress(e, region);
            }

            public override void OnLoadContent(EventArgs e)
            {
                // Render item when presssed.
                m_pressTexture = new Texture2D(GraphicsDevice, 1, 1);
                m_pressTexture.SetData(new Color[] { GlobalXNAResource.AccentColor });

                // Render item when unpresssed.
                m_unpressTexture = new Texture2D(GraphicsDevice, 1, 1);
                m_unpressTexture.SetData(new Color[] { s_containerColor });

            }
        }

        /// <summary>
        /// Background drawer for the selected state. It looks the same whether pressed or not.
        /// </summary>
        private class _Selected : SimpleDGItem
        {
            private static Color s_containerColor = PhoneConstant.ButtonPressedColor;

            public override bool NeedRedraw()
            {
                return true;
            }

            public override void OnDrawPress(GameTimerEventArgs e, Rectangle region)
            {
                base.OnDrawPress(e, region);
            }

            public override void OnDrawUnpress(GameTimerEventArgs e, Rectangle region)
            {
                base.OnDrawUnpress(e, region);
            }

            public override void OnLoadContent(EventArgs e)
            {
                // Render item when presssed.
                m_pressTexture = new Texture2D(GraphicsDevice, 1, 1);
                // Both the pressed and the unpressed state use this one texture object.
                m_pressTexture.SetData(new Color[] { s_containerColor });

                // Render item when unpresssed.
                m_unpressTexture = m_pressTexture;

            }
        }
        #endregion

        #region Fields & Properties
        /// <summary>
        /// Width of right-side color bar.
        /// </summary>
        private const int COLOR_WIDTH = 6;

        /// <summary>
        /// Single white pixel texture used to draw the color bar.
        /// </summary>
        private static Texture2D s_colorTexture;

        /// <summary>
        /// The drawable object tells us how to render this item
        /// </summary>
        private _Gray Gray;

        /// <summary>
        /// The drawable object tells us how to render this item
        /// </summary>
        private _Selected Selected;

        /// <summary>
        /// Drawing text.
        /// </summary>
        private string m_name;

        /// <summary>
        /// Generate <see cref="m_name"/> to texture2d.
        /// </summary>
        private TextBlockTextGenerator m_textGenerator;

        /// <summary>
        /// Texture generated from <see cref="m_name"/>.
        /// </summary>
        private Texture2D m_texture;

        /// <summary>
        /// Stays true until OnUpdate has built the text texture. OnDraw skips the text while it is
        /// set.
        /// </summary>
        private bool m_bFresh = true;

        /// <summary>
        /// Center coordinate X of this item.
        /// </summary>
        private float m_centerX;

        /// <summary>
        /// Center coordinate Y of this item.
        /// </summary>
        private float m_centerY;

        /// <summary>
        /// Center of <see cref="m_texture"/>.
        /// </summary>
        private Vector2 m_textureCenter;

        /// <summary>
        /// Rectangle of color bar.
        /// </summary>
        private Rectangle m_colorRectangle;

        /// <summary>
        /// Color of the color bar.
        /// </summary>
        private Color m_color;

        /// <summary>
        /// Get or set the flag for whether to draw the color bar of this item.
        /// </summary>
        public bool ColorEnabled { private get; set; }
        #endregion

        #region Constructor
        /// <summary>
        /// Construct a switch item with its text and color.
        /// </summary>
        public RGSwitchItem(string text, Color color, TextBlockTextGenerator textGenerator)
        {
            // Gray is activated first below, so a new item starts unselected.
            Gray = new _Gray();
            Selected = new _Selected();
            Register(Gray);
            Register(Selected);

            Gray.RaiseActivated();
            // A tap on the unselected item selects it. A tap on the selected item only reports the
            // tap.
            Gray.Tap += new EventHandler(Gray_Tap);
            Selected.Tap += new EventHandler(Selected_Tap);

            m_textGenerator = textGenerator;
            m_name = text;
            m_color = color;
        }
        #endregion

        #region OnTap
        private void Selected_Tap(object sender, EventArgs e)
        {
            RaiseTapped();
        }

        private void Gray_Tap(object sender, EventArgs e)
        {
            // Selection switches before Tapped fires, so handlers already see the item selected.
            Selected.RaiseActivated();
            RaiseTapped();
        }

        /// <summary>
        /// Select this item manually.
        /// </summary>
        public void SetSelected()
        {
            // Does not raise Tapped, so selecting from code does not look like a user tap.
            Selected.RaiseActivated();
        }

        /// <summary>
        /// Unselect this item manually
        /// </summary>
        public void Unselect()
        {
            // Only this path raises Canceled. Tapping a selected item never unselects it.
            Gray.RaiseActivated();
            RaiseCanceled();
        }
        #endregion

        #region OnLoadContent & OnDraw & OnUpdate

        /// <summary>
        /// Initialize disposable contents.
        /// </summary>
        /// <param name="e"></param>
        public override void OnLoadContent(EventArgs e)
        {
            base.OnLoadContent(e);

            // The texture is static and shared by every item. Each item's load replaces it, and
            // all items draw with the latest one.
            s_colorTexture = new Texture2D(GraphicsDevice, 1, 1);
            s_colorTexture.SetData(new Color[] { Color.White });
        }

        /// <summary>
        /// Draw contents in <see cref="m_texture"/>.
        /// </summary>
        /// <param name="e"></param>
        /// <remarks>Coordinate of this item is relative to parent container.</remarks>
        public override void OnDraw(Microsoft.Xna.Framework.GameTimerEventArgs e)
        {
            base.OnDraw(e);

            // draw text
            if (!m_bFresh)
            {
                // The text is centered on the item, using the texture's own center as the origin.
                SpriteBatch.Draw(m_texture, new Vector2(m_centerX, m_centerY), null, Color.White, 0.0f, m_textureCenter, 1.0f, SpriteEffects.None, 0.0f);
            }

            // The bar can be drawn before the text texture exists. ColorEnabled starts false.
            if (ColorEnabled)
            {
                // Render color bar in right.
                SpriteBatch.Draw(s_colorTexture, m_colorRectangle, m_color);
            }
        }

        /// <summary>
        /// Update according to time.
        /// </summary>
        /// <param name="e"></param>
        public override void OnUpdate(Microsoft.Xna.Framework.GameTimerEventArgs e)
        {
            // The text texture is built once, on the first update after construction. Any old
            // texture is disposed before it is replaced.
            if (m_bFresh)
            {
                if (m_texture != null)
                {
                    m_texture.Dispose();
                }
                // The text is generated without wrapping.
                m_texture = m_textGenerator.GenerateTexture(m_name, 30, 800, TextWrapping.NoWrap).Texture2D;
                m_bFresh = false;
                
                // Integer division: a 101 x 31 texture gets the origin (50, 15).
                m_textureCenter = new Vector2(m_texture.Width / 2, m_texture.Height / 2);

                // Called here so the text center and the color bar are computed once the texture
                // exists.
                UpdateButtonRegion();
            }
        }
        #endregion

        #region UpdateButtonRegion
        /// <summary>
        /// Update color bar and center coordinate.
        /// </summary>
        protected override void UpdateButtonRegion()
        {
            // The bar hugs the right edge. For a region with X=0, Y=100, width 480 and height 80,
            // the bar is (474, 100, 6, 80) and the center is (240, 140).
            m_colorRectangle = new Rectangle(ButtonRegion.X + ButtonRegion.Width - COLOR_WIDTH, ButtonRegion.Y, COLOR_WIDTH, ButtonRegion.Height);

            // Integer division happens before the value becomes float, so odd sizes round down.
            m_centerX = ButtonRegion.X + ButtonRegion.Width / 2;
            m_centerY = ButtonRegion.Y + ButtonRegion.Height / 2;
        }
        #endregion

        #region Events
        /// <summary>
        /// Tap event of this item.
        /// </summary>
        public event EventHandler Tapped;

        /// <summary>
        /// Raise <see cref="Tapped"/> event.
        /// </summary>
        private void RaiseTapped()
        {
            if (Tapped != null)
            {
                Tapped(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Canceled event calls when this item is unselected.
        /// </summary>
        public event EventHandler Canceled;

        /// <summary>
        /// Raise <see cref="Canceled"/> event.
        /// </summary>
        private void RaiseCanceled()
        {
            if (Canceled != null)
            {
                Canceled(this, EventArgs.Empty);
            }
        }
        #endregion
    }
}
