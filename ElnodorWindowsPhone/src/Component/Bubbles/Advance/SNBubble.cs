/*
 * Shows a bubble with a numbered circle to the left of its text. Layout adds the circle's width
 * plus a gap to the text size, and it draws the number into its own texture through the same
 * shape. Drawing puts the circle, tinted with SNColor, at the left, centres the number in it, and
 * places the text after it. Dispose frees the number texture before the base frees the text.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Elnodor.WindowsPhone.Component.Bubbles.Advance
{
    /// <summary>
    /// 序号气泡：文字左边一个圆形标记，里面是序号。
    /// </summary>
    public class SNBubble : BubbleBase
    {
        private const int SN_INTERVAL = 10;

        private Texture2D m_snImage;
        private Vector2 m_snSize;

        public SNBubble(SNBubblatorBase bubblator)
            : base(bubblator.Longitude, bubblator.Latitude, bubblator.TextContent, bubblator.ButtonBubble, bubblator.Screen)
        {
            SN = bubblator.SN;
            SNColor = bubblator.SNColor;
        }

        public int SN { get; private set; }

        public Color SNColor { get; private set; }

        private float SNWidth
        {
            // This is zero when the shape has no left circle texture; the text then starts right
            // after the 10-pixel left offset.
            get { return ButtonBubbleShape.ButtonLeftBasecircleTexture == null ? 0 : ButtonBubbleShape.ButtonLeftBasecircleTexture.Width + SN_INTERVAL; }
        }

        protected override Vector2 GenerateWidthAndHeight()
        {
            Vector2 size = base.GenerateWidthAndHeight();
            // The number is drawn through the shape's text routine into m_snImage, and its size is
            // kept so it can be centred in the circle.
            m_snSize = ButtonBubbleShape.CalcTextRange(SN.ToString(), ref m_snImage);
            size.X += SNWidth;
            // Without a circle texture the height stays the text's height, and the number texture
            // is made but never drawn.
            if (ButtonBubbleShape.ButtonLeftBasecircleTexture != null)
            {
                size.Y = Math.Max(size.Y, ButtonBubbleShape.ButtonLeftBasecircleTexture.Height);
            }
            return size;
        }

        protected override void DrawContentCore(RectangleF contentRange, string text, Color fontColor, GameTimerEventArgs e)
        {
            SpriteBatch spriteBatch = GlobalXNAResource.SpriteBatch;
            ButtonBubbleShape.DrawContent(contentRange, fontColor, null, ContentPresssing, LeftButtonPresssing, RightButtonPresssing);
            Texture2D circle = ButtonBubbleShape.ButtonLeftBasecircleTexture;
            if (circle != null)
            {
                Vector2 position = new Vector2(contentRange.X + 10, contentRange.Y + (contentRange.Height - circle.Height) / 2);
                spriteBatch.Draw(circle, position, SNColor);
                if (m_snImage != null)
                {
                    // This centres the number: a 40 by 40 circle with a 20 by 30 number offsets it
                    // by (10, 5).
                    spriteBatch.Draw(m_snImage, position + (new Vector2(circle.Width, circle.Height) - m_snSize) / 2, Color.Black);
                }
            }
            if (TextImage != null)
            {
                spriteBatch.Draw(TextImage, new Vector2(contentRange.X + 10 + SNWidth, contentRange.Y + 10), fontColor);
            }
        }

        protected override void Dispose()
        {
            // The number texture is freed and cleared before the base frees the text texture;
            // clearing it keeps a later call from disposing it again.
            if (m_snImage != null)
            {
                m_snImage.Dispose();
                m_snImage = null;
            }
            base.Dispose();
        }
    }
}
