/*
 * Holds the serial number and circle colour that each SNBubble copies when it is built, so
 * changing them afterwards affects only bubbles built later.
 */
using Microsoft.Xna.Framework;
using Elnodor.WindowsPhone.Text;

namespace Elnodor.WindowsPhone.Component.Bubbles.Advance
{
    /// <summary>
    /// 序号气泡选择器：气泡文字前带一个序号（如公交站的站序）。
    /// </summary>
    public abstract class SNBubblatorBase : BubbleSelectorBase
    {
        protected SNBubblatorBase(TextBlockTextGenerator textGenerator)
            : base(textGenerator)
        {
        }

        /// <summary>
        /// 下一个气泡的序号
        /// </summary>
        public int SN { get; set; }

        /// <summary>
        /// 序号的颜色
        /// </summary>
        public Color SNColor { get; set; }
    }
}
