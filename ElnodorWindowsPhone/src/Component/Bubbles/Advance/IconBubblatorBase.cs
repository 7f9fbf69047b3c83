/*
 * Provides a selector base whose bubbles show an icon to the left of their text. The selector
 * holds the icon for the next bubble. IconButton copies that icon along with the selector's
 * position, text, shape and screen. It widens the laid-out size by the icon plus a 10-pixel gap,
 * and it draws the text itself so the text clears the icon.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Elnodor.WindowsPhone.Text;

namespace Elnodor.WindowsPhone.Component.Bubbles.Advance
{
    /// <summary>
    /// 图标气泡选择器：气泡文字左边画一个图标（IconTexture）。
    /// </summary>
    public abstract class IconBubblatorBase : BubbleSelectorBase
    {
        /// <summary>
        /// 图标气泡的外形（即 ButtonBubble）
        /// </summary>
        protected ButtonBubbleShape m_iconBubble;

        protected IconBubblatorBase(TextBlockTextGenerator textGenerator)
            : base(textGenerator)
        {
            // m_iconBubble refers to the same shape object as ButtonBubble, so a style set through
            // either one applies to both.
            m_iconBubble = ButtonBubble;
        }

        /// <summary>
        /// 下一个气泡的图标
        /// </summary>
        public Texture2D IconTexture { get; set; }

        /// <summary>
        /// 图标气泡：图标在文字左边，两者之间留一个边距。
        /// </summary>
        public class IconButton : BubbleBase
        {
            private const int ICON_INTERVAL = 10;

            /// <summary>
            /// A bubble at the selector's position with its text and icon.
            /// </summary>
            public IconButton(IconBubblatorBase bubblator)
                : this(bubblator.Longitude, bubblator.Latitude, bubblator.TextContent, bubblator.ButtonBubble, bubblator.Screen, bubblator.IconTexture)
            {
            }

            /// <summary>
            /// A null icon gives a plain text bubble with no extra width or height.
            /// </summary>
            public IconButton(double longitude, double latitude, string text, ButtonBubbleShape buttonBubble, Screen screen, Texture2D iconTexture)
                : base(longitude, latitude, text, buttonBubble, screen)
            {
                IconTexture = iconTexture;
            }

            public Texture2D IconTexture { get; private set; }

            private float IconWidth
            {
                // This is the room the icon takes before the text: a 32-pixel-wide icon gives 32 +
                // 10 = 42, and no icon gives zero.
                get { return IconTexture == null ? 0 : IconTexture.Width + ICON_INTERVAL; }
            }

            protected override Vector2 GenerateWidthAndHeight()
            {
                Vector2 size = base.GenerateWidthAndHeight();
                if (IconTexture != null)
                {
                    // The height grows to the icon's when the icon is taller: text of 100 by 30
                    // with a 32 by 40 icon gives 142 by 40.
                    size.X += IconWidth;
                    size.Y = Math.Max(size.Y, IconTexture.Height);
                }
                return size;
            }

            /// <summary>
            /// The shape gets null instead of TextImage, and the text is drawn here, shifted right
            /// by IconWidth, so it does not overlap the icon.
            /// </summary>
            protected override void DrawContentCore(RectangleF contentRange, string text, Color fontColor, GameTimerEventArgs e)
            {
                // The shape draws the bubble; the text is moved right past the icon.
                ButtonBubbleShape.DrawContent(contentRange, fontColor, null, ContentPresssing, LeftButtonPresssing, RightButtonPresssing);
                if (TextImage != null)
                {
                    GlobalXNAResource.SpriteBatch.Draw(TextImage, new Vector2(contentRange.X + IconWidth + 10, contentRange.Y + 10), fontColor);
                }
                if (IconTexture != null)
                {
                    // The icon is centred vertically: a 40-pixel icon in a 60-pixel range sits 10
                    // pixels down. It is drawn in white, so it is not tinted.
                    Vector2 position = new Vector2(contentRange.X + 10, contentRange.Y + (contentRange.Height - IconTexture.Height) / 2);
                    GlobalXNAResource.SpriteBatch.Draw(IconTexture, position, Color.White);
                }
            }
        }
    }
}
