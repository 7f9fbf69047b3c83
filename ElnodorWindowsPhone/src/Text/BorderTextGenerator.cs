using System;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Elnodor.WindowsPhone.Text
{
    /// <summary>
    /// 带边框文本纹理生成器：区县名、道路编号等标注，文字放在内外两层边框里。
    /// The page hands in its TextBlock and the two Borders around it. The texture is the text's
    /// size (as TextBlockTextGenerator lays it out) plus the frame and the padding of the borders:
    /// the outer border drawn in the frame brush, the inside in the background brush. The phone
    /// host draws no text, so the text itself is left out.
    /// </summary>
    public class BorderTextGenerator : TextBlockTextGenerator
    {
        /// <summary>
        /// 外边框与内边框的宽度（像素）
        /// </summary>
        private const int FRAME_WIDTH = 2;
        private const int PADDING = 2;

        #region Properties

        public Border OutsideBorder { get; set; }

        public Border InsideBorder { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Lays the text out in its borders and draws them into Texture2D; returns this generator.
        /// </summary>
        public BorderTextGenerator GenerateTexture(string text, double fontSize, Brush backgroundBrush, Brush fontBrush, Brush frameBrush)
        {
            Vector2 textSize = Measure(text, fontSize, double.MaxValue, false);
            Size = textSize + new Vector2(2 * (FRAME_WIDTH + PADDING));
            Texture2D = CreateTexture(Size);
            if (Texture2D != null)
            {
                int width = Texture2D.Width;
                int height = Texture2D.Height;
                Microsoft.Xna.Framework.Color frame = ToXnaColor(frameBrush);
                Microsoft.Xna.Framework.Color background = ToXnaColor(backgroundBrush);
                Microsoft.Xna.Framework.Color[] pixels = new Microsoft.Xna.Framework.Color[width * height];
                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < width; x++)
                    {
                        bool onFrame = x < FRAME_WIDTH || y < FRAME_WIDTH || x >= width - FRAME_WIDTH || y >= height - FRAME_WIDTH;
                        pixels[y * width + x] = onFrame ? frame : background;
                    }
                }
                Texture2D.SetData(pixels);
            }
            return this;
        }

        private static Microsoft.Xna.Framework.Color ToXnaColor(Brush brush)
        {
            SolidColorBrush solid = brush as SolidColorBrush;
            if (solid == null)
            {
                return Microsoft.Xna.Framework.Color.Transparent;
            }
            System.Windows.Media.Color c = solid.Color;
            return Microsoft.Xna.Framework.Color.FromNonPremultiplied(c.R, c.G, c.B, c.A);
        }

        #endregion
    }
}
