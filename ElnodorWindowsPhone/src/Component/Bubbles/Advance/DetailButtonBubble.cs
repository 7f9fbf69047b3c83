using System;
using System.Windows;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Elnodor.WindowsPhone.Text;

namespace Elnodor.WindowsPhone.Component.Bubbles.Advance
{
    /// <summary>
    /// 详细气泡外形：文字下面再加一行较小的详细信息（DetailColor 颜色）。
    /// </summary>
    public class DetailButtonBubble : ButtonBubbleShape
    {
        private const int DETAIL_FONT_SIZE = 20;

        public DetailButtonBubble(TextBlockTextGenerator textGenerator)
            : base(textGenerator)
        {
            DetailColor = Color.White;
        }

        /// <summary>
        /// 详细信息的颜色
        /// </summary>
        public Color DetailColor { get; set; }

        /// <summary>
        /// Draws the text and the detail (when there is one) and returns the size of both, one
        /// under the other.
        /// </summary>
        public Vector2 CalcTextRange(string text, string detail, ref Texture2D textImage, ref Texture2D detailImage)
        {
            Vector2 size = CalcTextRange(text, ref textImage);
            detailImage = null;
            if (!string.IsNullOrEmpty(detail))
            {
                TextBlockTextGenerator generator = TextGenerator.GenerateTexture(detail, DETAIL_FONT_SIZE, MAX_TEXT_WIDTH, TextWrapping.NoWrap);
                detailImage = generator.Texture2D;
                size = new Vector2(Math.Max(size.X, generator.Size.X), size.Y + generator.Size.Y);
            }
            return size;
        }

        /// <summary>
        /// Draws the bubble as ButtonBubbleShape does, the detail under the text.
        /// </summary>
        public void DrawContent(RectangleF contentRange, Color fontColor, Texture2D textImage, Texture2D detailImage, bool contentPressing, bool leftPressing, bool rightPressing)
        {
            DrawContent(contentRange, fontColor, textImage, contentPressing, leftPressing, rightPressing);
            if (detailImage != null)
            {
                float textHeight = textImage == null ? 0 : textImage.Height;
                GlobalXNAResource.SpriteBatch.Draw(detailImage, new Vector2(contentRange.X + PADDING, contentRange.Y + PADDING + textHeight), DetailColor);
            }
        }
    }
}
