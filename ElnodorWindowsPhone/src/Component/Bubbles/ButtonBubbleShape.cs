/*
 * Lays out, hit-tests and draws a map bubble: a block of text, an optional square button on each
 * side, and a tip pointing down. CalcTextRange renders the text into a texture and returns its
 * size. CalcNormalRange turns that size into a content range and a bubble range placed above a
 * screen point. The hit tests and DrawContent work out each button's square from the content range
 * alone, so they depend on the layout CalcNormalRange produced. A side has a button only while its
 * base texture is non-null; SetButtonStyle copies these textures from the style, and LoadContent
 * loads the style's textures before copying them.
 */
using System;
using System.Windows;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Elnodor.WindowsPhone.Constant;
using Elnodor.WindowsPhone.Text;

namespace Elnodor.WindowsPhone.Component.Bubbles
{
    /// <summary>
    /// 带按钮的气泡外形：中间是文字区，左右各有一个方形按钮（有按钮纹理时），下方一个尖角。
    /// The text is drawn by the text generator at TEXT_FONT_SIZE, at most MAX_TEXT_WIDTH wide,
    /// with PADDING round it. A button is as wide as the content range is high; its base circle
    /// (ButtonLeftBasecircleTexture) and its icon come from the button style.
    /// </summary>
    public class ButtonBubbleShape
    {
        #region Constants

        /// <summary>
        /// Added on every side of the text, so text measuring 100x30 gives a content range of
        /// 120x50.
        /// </summary>
        protected const int PADDING = 10;
        protected const int TEXT_FONT_SIZE = 24;
        protected const int MAX_TEXT_WIDTH = 320;
        /// <summary>
        /// The gap between the bubble's bottom edge and the position it points at; DrawContent
        /// fills this gap with the tip, one pixel row at a time.
        /// </summary>
        protected const int ARROW_HEIGHT = 12;

        /// <summary>
        /// 按钮底圆的直径
        /// </summary>
        private const int BASE_CIRCLE_DIAMETER = 48;

        #endregion

        #region Constructors

        public ButtonBubbleShape(TextBlockTextGenerator textGenerator)
        {
            TextGenerator = textGenerator;
        }

        #endregion

        #region Properties

        /// <summary>
        /// 按钮底圆，所有按钮样式共用
        /// </summary>
        public static Texture2D ButtonLeftBasecircleTexture { get; private set; }

        protected TextBlockTextGenerator TextGenerator { get; private set; }

        private IBubbleButtonStyle m_bubbleButtonStyle;

        /// <summary>
        /// 按钮样式；设置时即采用其纹理
        /// </summary>
        public IBubbleButtonStyle BubbleButtonStyle
        {
            get { return m_bubbleButtonStyle; }
            set
            {
                m_bubbleButtonStyle = value;
                // The textures are copied as soon as the style is set, whether or not the style
                // has loaded them yet; LoadContent copies them again after loading.
                SetButtonStyle();
            }
        }

        public Texture2D LeftButtonTexture { get; set; }

        public Texture2D LeftButtonCenterTexture { get; set; }

        public Texture2D LeftButtonCenterPressTexture { get; set; }

        public Texture2D RightButtonTexture { get; set; }

        public Texture2D RightButtonCenterTexture { get; set; }

        public Texture2D RightButtonCenterPressTexture { get; set; }

        /// <summary>
        /// The BubbleComponent's colour, set before a bubble of this shape is drawn.
        /// </summary>
        internal Color BubbleColor { get; set; }

        #endregion

        #region Content

        /// <summary>
        /// Takes the button style's textures; without a style the bubble has no buttons.
        /// </summary>
        public void SetButtonStyle()
        {
            IBubbleButtonStyle style = m_bubbleButtonStyle;
            LeftButtonTexture = style == null ? null : style.LeftButtonTexture;
            LeftButtonCenterTexture = style == null ? null : style.LeftButtonCenterTexture;
            LeftButtonCenterPressTexture = style == null ? null : style.LeftButtonCenterPressTexture;
            RightButtonTexture = style == null ? null : style.RightButtonTexture;
            RightButtonCenterTexture = style == null ? null : style.RightButtonCenterTexture;
            RightButtonCenterPressTexture = style == null ? null : style.RightButtonCenterPressTexture;
        }

        /// <summary>
        /// Makes the base circle and loads the button style.
        /// </summary>
        public virtual void LoadContent()
        {
            // Static, so every shape shares one base circle; it is built on the first LoadContent
            // and needs GlobalXNAResource.GraphicsDevice.
            if (ButtonLeftBasecircleTexture == null)
            {
                int d = BASE_CIRCLE_DIAMETER;
                Color[] pixels = new Color[d * d];
                float r = d / 2f;
                for (int y = 0; y < d; y++)
                {
                    for (int x = 0; x < d; x++)
                    {
                        // Each pixel's centre is tested against a circle of radius r centred at
                        // (r, r). With d = 48 and r = 24, pixel (0,0) has its centre at (0.5,0.5),
                        // about 33.2 from (24,24), so it is transparent.
                        bool inside = Vector2.Distance(new Vector2(x + 0.5f, y + 0.5f), new Vector2(r)) <= r;
                        pixels[y * d + x] = inside ? Color.White : Color.Transparent;
                    }
                }
                ButtonLeftBasecircleTexture = new Texture2D(GlobalXNAResource.GraphicsDevice, d, d);
                ButtonLeftBasecircleTexture.SetData(pixels);
            }
            if (m_bubbleButtonStyle != null)
            {
                m_bubbleButtonStyle.LoadButton(GlobalXNAResource.Content, GlobalXNAResource.GraphicsDevice);
            }
            // This runs even without a style, so all button textures become null and the bubble
            // shows no buttons.
            SetButtonStyle();
        }

        #endregion

        #region Layout

        /// <summary>
        /// Draws the text and returns its size.
        /// </summary>
        public Vector2 CalcTextRange(string text, ref Texture2D textImage)
        {
            // The texture and the size both come from the same generator call, so the returned
            // size matches the image the bubble draws.
            TextBlockTextGenerator generator = TextGenerator.GenerateTexture(text, TEXT_FONT_SIZE, MAX_TEXT_WIDTH, TextWrapping.NoWrap);
            textImage = generator.Texture2D;
            return generator.Size;
        }

        /// <summary>
        /// Places content of the size above the position: the content range centred with the
        /// buttons beside it in the bubble range, the bubble's bottom ARROW_HEIGHT above it.
        /// </summary>
        public void CalcNormalRange(Vector2 position, Vector2 size, ref RectangleF contentRange, ref RectangleF bubbleRange)
        {
            float contentWidth = size.X + 2 * PADDING;
            float contentHeight = size.Y + 2 * PADDING;
            // Each button is as wide as the content is high, or zero when its texture is missing.
            // For example, size 100x30 with both buttons gives content 120x50 and buttons of 50
            // each, so the bubble is 220 wide. At position (200,300), the bubble sits at X = 90, Y
            // = 300 - 12 - 50 = 238, and the content at X = 140.
            float left = LeftButtonTexture == null ? 0 : contentHeight;
            float right = RightButtonTexture == null ? 0 : contentHeight;
            float bubbleWidth = left + contentWidth + right;
            bubbleRange = new RectangleF(position.X - bubbleWidth / 2, position.Y - ARROW_HEIGHT - contentHeight, bubbleWidth, contentHeight);
            contentRange = new RectangleF(bubbleRange.X + left, bubbleRange.Y, contentWidth, contentHeight);
        }

        public bool HitLeftButton(Vector2 position, RectangleF contentRange)
        {
            // Without a texture this returns false, so BubbleBase treats a tap on that side as a
            // tap on the content.
            return LeftButtonTexture != null && LeftButtonRange(contentRange).Contains(position);
        }

        public bool HitRightButton(Vector2 position, RectangleF contentRange)
        {
            return RightButtonTexture != null && RightButtonRange(contentRange).Contains(position);
        }

        private static RectangleF LeftButtonRange(RectangleF contentRange)
        {
            // The left square ends at the content's left edge and the right square begins at its
            // right edge. Each is Height wide, matching the widths CalcNormalRange reserved beside
            // the content.
            return new RectangleF(contentRange.X - contentRange.Height, contentRange.Y, contentRange.Height, contentRange.Height);
        }

        private static RectangleF RightButtonRange(RectangleF contentRange)
        {
            return new RectangleF(contentRange.X + contentRange.Width, contentRange.Y, contentRange.Height, contentRange.Height);
        }

        #endregion

        #region Draw

        /// <summary>
        /// Draws the bubble's background and tip, the text image at the content's corner and the
        /// buttons; the part pressed is drawn in the pressed colour or with its pressed icon.
        /// </summary>
        public void DrawContent(RectangleF contentRange, Color fontColor, Texture2D textImage, bool contentPressing, bool leftPressing, bool rightPressing)
        {
            SpriteBatch spriteBatch = GlobalXNAResource.SpriteBatch;
            Texture2D white = DrawComponent.Point1x1White;
            // BubbleColor is set by BubbleBase.Draw just before this call; pressed content is
            // drawn in the phone's pressed colour instead.
            spriteBatch.Draw(white, ToRectangle(contentRange), contentPressing ? PhoneConstant.ButtonPressedColor : BubbleColor);
            // The tip hangs from the bottom centre of the content range.
            Vector2 tip = new Vector2(contentRange.X + contentRange.Width / 2, contentRange.Y + contentRange.Height);
            for (int i = 0; i < ARROW_HEIGHT; i++)
            {
                // Row i is 2 * (ARROW_HEIGHT - i) pixels wide. Row 0 is 24 pixels and the last row
                // is 2, which narrows the rows into a downward point.
                float half = ARROW_HEIGHT - i;
                spriteBatch.Draw(white, new Rectangle((int)(tip.X - half), (int)tip.Y + i, (int)(2 * half), 1), BubbleColor);
            }
            if (textImage != null)
            {
                // The text image is placed PADDING in from the content's top-left corner, matching
                // the padding CalcNormalRange added around the measured size.
                spriteBatch.Draw(textImage, new Vector2(contentRange.X + PADDING, contentRange.Y + PADDING), fontColor);
            }
            // The pressed flag only chooses which icon to draw; the base texture stays the same
            // either way.
            DrawButton(LeftButtonRange(contentRange), LeftButtonTexture, leftPressing ? LeftButtonCenterPressTexture : LeftButtonCenterTexture);
            DrawButton(RightButtonRange(contentRange), RightButtonTexture, rightPressing ? RightButtonCenterPressTexture : RightButtonCenterTexture);
        }

        private void DrawButton(RectangleF range, Texture2D baseTexture, Texture2D centerTexture)
        {
            // Without a base texture nothing is drawn, even if an icon is set, which matches the
            // hit tests that report no button.
            if (baseTexture == null)
            {
                return;
            }
            SpriteBatch spriteBatch = GlobalXNAResource.SpriteBatch;
            spriteBatch.Draw(DrawComponent.Point1x1White, ToRectangle(range), BubbleColor);
            Vector2 center = new Vector2(range.X + range.Width / 2, range.Y + range.Height / 2);
            // The base and the icon are drawn at their own pixel size, centred on the square, not
            // stretched to fit it.
            spriteBatch.Draw(baseTexture, center - new Vector2(baseTexture.Width, baseTexture.Height) / 2, Color.White);
            if (centerTexture != null)
            {
                spriteBatch.Draw(centerTexture, center - new Vector2(centerTexture.Width, centerTexture.Height) / 2, Color.White);
            }
        }

        protected static Rectangle ToRectangle(RectangleF range)
        {
            // Each field is cast to int, which truncates toward zero, so fractional ranges lose
            // part of a pixel.
            return new Rectangle((int)range.X, (int)range.Y, (int)range.Width, (int)range.Height);
        }

        #endregion
    }
}
