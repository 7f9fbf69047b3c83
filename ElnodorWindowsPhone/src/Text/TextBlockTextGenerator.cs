using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Elnodor.WindowsPhone.Text
{
    /// <summary>
    /// 文本纹理生成器：把一段文字排成一块 Texture2D，供地图上的标注、气泡和条目绘制。
    /// The page hands its TextBlock in while it shows the map. The text is laid out by its font
    /// size (a full-width character is one em wide, any other half an em; a line is 4/3 em high)
    /// and the texture takes that size. The phone host draws no text, so the texture stays blank;
    /// without a graphics device only the size is worked out and the texture is null.
    /// </summary>
    public class TextBlockTextGenerator
    {
        #region Properties

        /// <summary>
        /// 页面上用来排字的 TextBlock
        /// </summary>
        public TextBlock TextBlock { get; set; }

        /// <summary>
        /// 最近一次生成的纹理
        /// </summary>
        public Texture2D Texture2D { get; protected set; }

        /// <summary>
        /// 最近一次生成的文字大小（像素）
        /// </summary>
        public Vector2 Size { get; protected set; }

        #endregion

        #region Methods

        /// <summary>
        /// Lays the text out and draws it into Texture2D; returns this generator.
        /// </summary>
        public TextBlockTextGenerator GenerateTexture(string text, double fontSize, double maxWidth, TextWrapping textWrapping)
        {
            Size = Measure(text, fontSize, maxWidth, textWrapping == TextWrapping.Wrap);
            Texture2D = CreateTexture(Size);
            return this;
        }

        /// <summary>
        /// The size the text takes: one line, or with wrapping as many lines of at most maxWidth
        /// as it needs; without wrapping a line is cut at maxWidth.
        /// </summary>
        internal static Vector2 Measure(string text, double fontSize, double maxWidth, bool wrap)
        {
            double width = 0;
            double lineWidth = 0;
            int lines = 1;
            foreach (char c in text ?? string.Empty)
            {
                if (c == '\n')
                {
                    lines++;
                    lineWidth = 0;
                    continue;
                }
                double charWidth = c >= 0x1100 ? fontSize : fontSize / 2;
                if (wrap && lineWidth > 0 && lineWidth + charWidth > maxWidth)
                {
                    lines++;
                    lineWidth = 0;
                }
                lineWidth += charWidth;
                width = Math.Max(width, Math.Min(lineWidth, maxWidth));
            }
            return new Vector2((float)Math.Ceiling(width), (float)Math.Ceiling(lines * fontSize * 4 / 3));
        }

        /// <summary>
        /// A blank texture of the size on the shared device; null without a device.
        /// </summary>
        internal static Texture2D CreateTexture(Vector2 size)
        {
            if (GlobalXNAResource.GraphicsDevice == null)
            {
                return null;
            }
            return new Texture2D(GlobalXNAResource.GraphicsDevice, Math.Max(1, (int)size.X), Math.Max(1, (int)size.Y));
        }

        #endregion
    }
}
