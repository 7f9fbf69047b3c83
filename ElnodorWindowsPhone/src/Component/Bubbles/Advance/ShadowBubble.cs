/*
 * Draws a translucent black rectangle the size of the bubble, offset 4 pixels right and down, and
 * then draws the bubble over it as BubbleBase does.
 */
using Microsoft.Xna.Framework;

namespace Elnodor.WindowsPhone.Component.Bubbles.Advance
{
    /// <summary>
    /// 阴影气泡：在气泡右下方画一层半透明阴影。
    /// </summary>
    public class ShadowBubble : BubbleBase
    {
        private const int SHADOW_OFFSET = 4;

        public ShadowBubble(double longitude, double latitude, string text, ButtonBubbleShape buttonBubble, Screen screen)
            : base(longitude, latitude, text, buttonBubble, screen)
        {
        }

        /// <summary>
        /// 画阴影
        /// </summary>
        protected void DrawShadow()
        {
            // The float range is truncated to whole pixels: a bubble at (100.7, 50.2) gives a
            // shadow starting at (104, 54).
            Rectangle shadow = new Rectangle((int)BubbleRange.X + SHADOW_OFFSET, (int)BubbleRange.Y + SHADOW_OFFSET,
                (int)BubbleRange.Width, (int)BubbleRange.Height);
            // The 1x1 white texture is stretched over the rectangle, and multiplying black by 0.4
            // scales it to 40 percent opacity.
            GlobalXNAResource.SpriteBatch.Draw(DrawComponent.Point1x1White, shadow, Color.Black * 0.4f);
        }

        protected override void DrawContentCore(RectangleF contentRange, string text, Color fontColor, GameTimerEventArgs e)
        {
            // The shadow is drawn first, so the bubble is painted on top of it.
            DrawShadow();
            base.DrawContentCore(contentRange, text, fontColor, e);
        }
    }
}
