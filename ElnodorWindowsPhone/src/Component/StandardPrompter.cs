/*
 * Gives prompters a square mark at the map screen's edge for an off-screen target. DrawPrompt both
 * draws the mark and records where it is, and Hit tests taps against that record, so a tap finds
 * the mark as it was last drawn.
 */
using System;
using Microsoft.Xna.Framework;

namespace Elnodor.WindowsPhone.Component
{
    /// <summary>
    /// 标准提示器：目标点在地图屏幕外时，在屏幕边上离它最近处画一个方形标记，点击标记即调用
    /// Hitted。
    /// </summary>
    public abstract class StandardPrompter : AbstractPrompter
    {
        private const int PROMPT_SIZE = 24;
        private const int BORDER_WIDTH = 2;

        private RectangleF m_promptRange;
        private bool m_promptShown;

        /// <summary>
        /// Draws the mark at the screen edge towards the target when the target is off screen.
        /// </summary>
        protected void DrawPrompt(Vector2 target, Color color)
        {
            float width = Screen.MapScreenWidth;
            float height = Screen.MapScreenHeight;
            // A target lying exactly on an edge counts as on screen and gets no mark.
            m_promptShown = target.X < 0 || target.Y < 0 || target.X > width || target.Y > height;
            if (!m_promptShown)
            {
                return;
            }
            float half = PROMPT_SIZE / 2f;
            // Clamping keeps the whole mark on screen: on a 480-wide screen, a target at (-50,
            // 300) gives centre (12, 300) and a mark from (0, 288).
            Vector2 center = new Vector2(MathHelper.Clamp(target.X, half, width - half), MathHelper.Clamp(target.Y, half, height - half));
            m_promptRange = new RectangleF(center.X - half, center.Y - half, PROMPT_SIZE, PROMPT_SIZE);
            Rectangle outer = new Rectangle((int)m_promptRange.X, (int)m_promptRange.Y, PROMPT_SIZE, PROMPT_SIZE);
            // White over the whole square, then the colour inset by the border, leaves a 2-pixel
            // white frame round a 20-pixel square.
            Rectangle inner = new Rectangle(outer.X + BORDER_WIDTH, outer.Y + BORDER_WIDTH, PROMPT_SIZE - 2 * BORDER_WIDTH, PROMPT_SIZE - 2 * BORDER_WIDTH);
            GlobalXNAResource.SpriteBatch.Draw(DrawComponent.Point1x1White, outer, Color.White);
            GlobalXNAResource.SpriteBatch.Draw(DrawComponent.Point1x1White, inner, color);
        }

        public override bool Hit(Vector2 position)
        {
            // Hitted is asked only for taps inside a shown mark.
            return m_promptShown && m_promptRange.Contains(position) && Hitted(position);
        }

        /// <summary>
        /// The mark was tapped; returns whether the tap is taken.
        /// </summary>
        protected virtual bool Hitted(Vector2 position)
        {
            return true;
        }
    }
}
