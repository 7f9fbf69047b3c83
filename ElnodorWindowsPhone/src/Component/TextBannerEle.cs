/*
 * Shows one line of text in a banner. Size measures the text each time it is read, and Draw
 * renders the text to a texture once, on the first draw, then reuses it tinted by Color.
 */
using System.Windows;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Elnodor.WindowsPhone.Text;

namespace Elnodor.WindowsPhone.Component
{
    /// <summary>
    /// 文字条目元素。The text is drawn into a texture the first time the element is drawn.
    /// </summary>
    public class TextBannerEle : BannerEle
    {
        private const int MAX_TEXT_WIDTH = 800;

        private readonly TextBlockTextGenerator m_textGenerator;
        private Texture2D m_texture;

        public TextBannerEle(BannerItem bannerItem, TextBlockTextGenerator textGenerator, string text, float fontSize, Color color)
            : base(bannerItem)
        {
            m_textGenerator = textGenerator;
            Text = text;
            FontSize = fontSize;
            Color = color;
        }

        public string Text { get; private set; }

        public float FontSize { get; private set; }

        public Color Color { get; private set; }

        public override Vector2 Size
        {
            // Measured with the same text, font size and 800-pixel width that the texture is made
            // with.
            get { return TextBlockTextGenerator.Measure(Text, FontSize, MAX_TEXT_WIDTH, false); }
        }

        public override void Draw(Vector2 position)
        {
            if (m_texture == null)
            {
                // Text, font size and width are fixed after construction, so the texture made here
                // never needs remaking.
                m_texture = m_textGenerator.GenerateTexture(Text, FontSize, MAX_TEXT_WIDTH, TextWrapping.NoWrap).Texture2D;
            }
            GlobalXNAResource.SpriteBatch.Draw(m_texture, position, Color);
        }
    }
}
