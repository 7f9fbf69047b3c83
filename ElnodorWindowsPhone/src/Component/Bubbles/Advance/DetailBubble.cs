using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Elnodor.WindowsPhone.Component.Bubbles.Advance
{
    /// <summary>
    /// 详细气泡：文字下面带一行详细信息，由 DetailButtonBubble 排版和绘制。位置和详细信息可在弹出
    /// 后更新。
    /// </summary>
    public class DetailBubble : BubbleBase
    {
        private Texture2D m_detailImage;

        public DetailBubble(double longitude, double latitude, string text, ButtonBubbleShape buttonBubble, Screen screen)
            : base(longitude, latitude, text, buttonBubble, screen)
        {
        }

        /// <summary>
        /// 详细信息
        /// </summary>
        public string Detail { get; set; }

        /// <summary>
        /// 排版和绘制详细信息的外形
        /// </summary>
        public DetailButtonBubble DetailButtonBubble { get; set; }

        /// <summary>
        /// Moves the bubble to the geo position; it follows there on the next frame.
        /// </summary>
        public void UpdateLocation(int longitude, int latitude)
        {
            Longitude = longitude;
            Latitude = latitude;
        }

        /// <summary>
        /// Changes the detail; it is laid out again on the next frame.
        /// </summary>
        public void UpdateDetail(string detail)
        {
            Detail = detail;
            TextGenerateAction = Layout;
            HasAsyncText = true;
        }

        protected override Vector2 GenerateWidthAndHeight()
        {
            return DetailButtonBubble.CalcTextRange(BubbleText, Detail, ref TextImage, ref m_detailImage);
        }

        protected override void DrawContentCore(RectangleF contentRange, string text, Color fontColor, GameTimerEventArgs e)
        {
            DetailButtonBubble.DrawContent(contentRange, fontColor, TextImage, m_detailImage, ContentPresssing, LeftButtonPresssing, RightButtonPresssing);
        }

        protected override void Dispose()
        {
            if (m_detailImage != null)
            {
                m_detailImage.Dispose();
                m_detailImage = null;
            }
            base.Dispose();
        }
    }
}
