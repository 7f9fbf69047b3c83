using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Elnodor.WindowsPhone.Component.Bubbles
{
    /// <summary>
    /// 气泡：地图上某个地理位置的一块文字，带左右按钮，下方尖角指着该位置。
    /// When it pops up, the bubble lays its text out (GenerateWidthAndHeight) above its screen
    /// position (GeneratePosition) through its ButtonBubbleShape: ContentRange holds the text,
    /// BubbleRange the text with the buttons. It then follows its geo position as the map moves.
    /// A tap inside BubbleRange is taken: on a button it raises the selector's left or right
    /// button event, elsewhere its BubbleHitted.
    /// </summary>
    public class BubbleBase
    {
        #region Fields

        /// <summary>
        /// 文字区域与整个气泡区域（屏幕坐标）
        /// </summary>
        protected RectangleF ContentRange;
        protected RectangleF BubbleRange;

        /// <summary>
        /// The screen position the ranges were laid out from.
        /// </summary>
        protected Vector2 OriginPosition;

        /// <summary>
        /// 文字纹理
        /// </summary>
        protected Texture2D TextImage;

        /// <summary>
        /// Set by a bubble whose picture changed. The BubbleComponent redraws every frame while a
        /// bubble is up, so it needs no flag.
        /// </summary>
        protected bool NeedRedrawFlag;

        // The position OriginPosition stood at when the ranges were last moved along.
        private Vector2 m_rangePosition;

        #endregion

        #region Constructors

        public BubbleBase(double longitude, double latitude, string text, ButtonBubbleShape buttonBubble, Screen screen)
        {
            Longitude = longitude;
            Latitude = latitude;
            TextContent = text;
            ButtonBubbleShape = buttonBubble;
            Screen = screen;
            BubbleOffsetEnabled = true;
        }

        #endregion

        #region Properties

        public double Longitude { get; protected set; }

        public double Latitude { get; protected set; }

        /// <summary>
        /// 气泡文字
        /// </summary>
        public string TextContent { get; set; }

        /// <summary>
        /// The text the bubble shows.
        /// </summary>
        protected string BubbleText
        {
            get { return TextContent; }
        }

        public ButtonBubbleShape ButtonBubbleShape { get; private set; }

        protected Screen Screen { get; private set; }

        /// <summary>
        /// Whether popping up moves the map to the bubble.
        /// </summary>
        public bool BubbleOffsetEnabled { get; set; }

        public BubbleStatus BubbleStatus { get; internal set; }

        /// <summary>
        /// Set with TextGenerateAction: the text is laid out again, by that action, on the next
        /// frame the bubbles are drawn.
        /// </summary>
        protected bool HasAsyncText { get; set; }

        protected Action TextGenerateAction { get; set; }

        /// <summary>
        /// 手指按在文字区或左右按钮上
        /// </summary>
        protected bool ContentPresssing { get; private set; }

        protected bool LeftButtonPresssing { get; private set; }

        protected bool RightButtonPresssing { get; private set; }

        /// <summary>
        /// The selector that prepared the bubble.
        /// </summary>
        internal AbstractBubbleSelector Selector { get; set; }

        /// <summary>
        /// Seconds in the current status.
        /// </summary>
        internal float StatusSeconds { get; set; }

        #endregion

        #region Layout

        /// <summary>
        /// The screen position the bubble's tip points at: its geo position on the map.
        /// </summary>
        protected virtual Vector2 GeneratePosition()
        {
            float x, y;
            Screen.ConvertGeoCoordinateToScreen2DXY(Longitude, Latitude, out x, out y, false);
            return new Vector2(x, y);
        }

        /// <summary>
        /// Draws the text and returns the size of what the content range holds.
        /// </summary>
        protected virtual Vector2 GenerateWidthAndHeight()
        {
            return ButtonBubbleShape.CalcTextRange(BubbleText, ref TextImage);
        }

        internal void Layout()
        {
            OriginPosition = GeneratePosition();
            ButtonBubbleShape.CalcNormalRange(OriginPosition, GenerateWidthAndHeight(), ref ContentRange, ref BubbleRange);
            m_rangePosition = OriginPosition;
        }

        /// <summary>
        /// Runs a pending text layout, then moves the ranges along with the map.
        /// </summary>
        internal void Follow()
        {
            if (HasAsyncText)
            {
                HasAsyncText = false;
                Action action = TextGenerateAction;
                TextGenerateAction = null;
                if (action != null)
                {
                    action();
                    m_rangePosition = OriginPosition;
                }
            }
            Vector2 position = GeneratePosition();
            Vector2 delta = position - m_rangePosition;
            if (delta != Vector2.Zero)
            {
                ContentRange.X += delta.X;
                ContentRange.Y += delta.Y;
                BubbleRange.X += delta.X;
                BubbleRange.Y += delta.Y;
                m_rangePosition = position;
            }
        }

        #endregion

        #region Hit

        /// <summary>
        /// Whether the position lies on the bubble.
        /// </summary>
        public virtual bool HitSelect(Vector2 position)
        {
            return BubbleRange.Contains(position);
        }

        /// <summary>
        /// Takes a tap on the bubble and raises the selector's event for the part tapped.
        /// </summary>
        public virtual bool HitBubble(Vector2 position)
        {
            if (BubbleStatus == BubbleStatus.GoingHide || BubbleStatus == BubbleStatus.Showed || !HitSelect(position))
            {
                return false;
            }
            if (ButtonBubbleShape.HitLeftButton(position, ContentRange))
            {
                Selector.RaiseBubbleLeftButtonHitted();
            }
            else if (ButtonBubbleShape.HitRightButton(position, ContentRange))
            {
                Selector.RaiseBubbleRightButtonHitted();
            }
            else
            {
                Selector.RaiseBubbleHitted();
            }
            return true;
        }

        /// <summary>
        /// A finger went down on the bubble (the part it is on is drawn pressed) or was lifted.
        /// </summary>
        internal void SetPressing(Vector2 position, bool pressed)
        {
            bool onBubble = pressed && HitSelect(position);
            LeftButtonPresssing = onBubble && ButtonBubbleShape.HitLeftButton(position, ContentRange);
            RightButtonPresssing = onBubble && !LeftButtonPresssing && ButtonBubbleShape.HitRightButton(position, ContentRange);
            ContentPresssing = onBubble && !LeftButtonPresssing && !RightButtonPresssing;
        }

        #endregion

        #region Break and location

        /// <summary>
        /// 收起气泡
        /// </summary>
        public void Break()
        {
            if (BubbleStatus == BubbleStatus.GoingHide || BubbleStatus == BubbleStatus.Showed)
            {
                return;
            }
            BubbleStatus = BubbleStatus == BubbleStatus.Ready ? BubbleStatus.Showed : BubbleStatus.GoingHide;
            StatusSeconds = 0;
            if (Selector != null)
            {
                Selector.OnBubbleBroken(this);
            }
        }

        /// <summary>
        /// Moves the map to the bubble as it pops up.
        /// </summary>
        protected virtual void AdjustBubbleLocation()
        {
            AdjustBubbleLocation(this);
        }

        /// <summary>
        /// Moves the map to the bubble's geo position, reporting sender as the mover.
        /// </summary>
        protected void AdjustBubbleLocation(object sender)
        {
            RaiseBubbleLocation(sender, new Point((int)Longitude, (int)Latitude));
        }

        /// <summary>
        /// Asks the BubbleComponent's owner to move the map to the geo position.
        /// </summary>
        protected void RaiseBubbleLocation(Point location)
        {
            RaiseBubbleLocation(this, location);
        }

        private void RaiseBubbleLocation(object sender, Point location)
        {
            if (Selector != null && Selector.BubbleComponent != null)
            {
                Selector.BubbleComponent.RaiseBubbleLocation(sender, location);
            }
        }

        internal void AdjustLocation()
        {
            AdjustBubbleLocation();
        }

        #endregion

        #region Draw

        internal void Draw(GameTimerEventArgs e, Color bubbleColor)
        {
            ButtonBubbleShape.BubbleColor = bubbleColor;
            DrawContentCore(ContentRange, BubbleText, Color.White, e);
        }

        /// <summary>
        /// Draws the bubble round its content range.
        /// </summary>
        protected virtual void DrawContentCore(RectangleF contentRange, string text, Color fontColor, GameTimerEventArgs e)
        {
            ButtonBubbleShape.DrawContent(contentRange, fontColor, TextImage, ContentPresssing, LeftButtonPresssing, RightButtonPresssing);
        }

        /// <summary>
        /// Frees what the bubble drew its text into; called once it is taken down.
        /// </summary>
        protected virtual void Dispose()
        {
            if (TextImage != null)
            {
                TextImage.Dispose();
                TextImage = null;
            }
        }

        internal void Release()
        {
            Dispose();
        }

        #endregion
    }
}
