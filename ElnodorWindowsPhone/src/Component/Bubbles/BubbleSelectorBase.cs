/*
 * Gives a selector the shape its bubbles share, the hit distance, and the position and text the
 * next bubble is built from. The text-generator constructor makes a fresh shape for this selector,
 * while the other constructor lets several selectors share one shape. The button style and content
 * loading are forwarded to that shape.
 */
using Elnodor.WindowsPhone.Text;

namespace Elnodor.WindowsPhone.Component.Bubbles
{
    /// <summary>
    /// 气泡选择器基类：气泡的外形（ButtonBubbleShape，带左右按钮）、按钮样式、命中距离，以及下一个
    /// 气泡的位置和文字。
    /// </summary>
    public abstract class BubbleSelectorBase : AbstractBubbleSelector
    {
        /// <summary>
        /// 默认命中距离（屏幕像素）
        /// </summary>
        private const int HIT_SCREEN_DISTANCE = 30;

        #region Constructors

        protected BubbleSelectorBase(TextBlockTextGenerator textGenerator)
            : this(new ButtonBubbleShape(textGenerator))
        {
        }

        protected BubbleSelectorBase(ButtonBubbleShape buttonBubble)
        {
            ButtonBubble = buttonBubble;
            HitScreenDistance = HIT_SCREEN_DISTANCE;
        }

        #endregion

        #region Properties

        /// <summary>
        /// 气泡外形，本选择器的气泡共用
        /// </summary>
        public ButtonBubbleShape ButtonBubble { get; private set; }

        /// <summary>
        /// 气泡按钮样式
        /// </summary>
        public IBubbleButtonStyle BubbleButtonStyle
        {
            get { return ButtonBubble.BubbleButtonStyle; }
            // The style lives on the shape, so setting it here changes every bubble drawn with
            // that shape, including those of other selectors that share it.
            set { ButtonBubble.BubbleButtonStyle = value; }
        }

        /// <summary>
        /// 地图屏幕
        /// </summary>
        public Screen Screen { get; set; }

        /// <summary>
        /// 命中距离（屏幕像素）
        /// </summary>
        public int HitScreenDistance { get; set; }

        public int HitScreenDistanceSquared
        {
            // The squared value can be compared with a squared pixel distance without taking a
            // square root; the default 30 gives 900. Values above 46340 overflow int.
            get { return HitScreenDistance * HitScreenDistance; }
        }

        /// <summary>
        /// 下一个气泡的经度
        /// </summary>
        public int Longitude { get; set; }

        /// <summary>
        /// 下一个气泡的纬度
        /// </summary>
        public int Latitude { get; set; }

        /// <summary>
        /// 下一个气泡的文字
        /// </summary>
        public string TextContent { get; set; }

        #endregion

        /// <summary>
        /// Loads the button style the bubbles draw.
        /// </summary>
        public override void LoadContent()
        {
            // The component's OnLoadContent calls this for each registered selector.
            ButtonBubble.LoadContent();
        }
    }
}
