/*
 * Lets the user's own position on the map be picked by touch and shows a bubble with its accuracy.
 * SetMyLocation, SetLocation and SetAccuracy store integer coordinates and an accuracy in metres,
 * and mark the location as known. HitSelect turns a square of screen pixels around the touch into
 * geographic bounds; if the stored location is inside, it builds a detail bubble and prepares it
 * for display. Once a bubble exists, later updates send it only the location or detail text that
 * actually changed. Reset leaves the stored values alone but hides the location from hit testing
 * until a new one is set.
 */
using Elnodor.WindowsPhone;
using Elnodor.WindowsPhone.Component.Bubbles;
using Elnodor.WindowsPhone.Component.Bubbles.Advance;
using Elnodor.WindowsPhone.Text;
using Microsoft.Xna.Framework;
using System.Linq;
using System;

namespace Elnodor.LBS.Components
{
    /// <summary>
    /// 我的位置气泡组件
    /// </summary>
    public class MyLocationBubbleComponent : BubbleSelectorBase, IBubblable
    {
        /// <summary>
        /// Detail bubble that passes its Sender to the base overload of AdjustBubbleLocation;
        /// HitSelect sets Sender to the owning component.
        /// </summary>
        class MyDetailButtonBubble : DetailBubble
        {
            public object Sender;
            public MyDetailButtonBubble(double longitude, double latitude, string text, ButtonBubbleShape buttonBubble, Screen screen)
                : base(longitude, latitude, text, buttonBubble, screen)
            {
            }
            protected override void AdjustBubbleLocation()
            {
                base.AdjustBubbleLocation(Sender);
            }
        }

        Point m_location;
        int m_accuracy;
        string m_text = "我的位置";
        /// <summary>
        /// Half the side of the hit square, in screen pixels, so a touch selects the location
        /// within an 80 by 80 pixel square around it.
        /// </summary>
        int m_hitDistance = 40;
        /// <summary>
        /// While false, HitSelect never selects anything.
        /// </summary>
        bool m_hasLocation;
        DetailButtonBubble DetailButtonBubble;
        DetailBubble DetailBubble;

        #region Properties
        /// <summary>
        /// 获取文本内容
        /// </summary>
        public string Text
        {
            get { return m_text; }
        }
        /// <summary>
        /// 获取地理位置
        /// </summary>
        public Point Location
        {
            get { return m_location; }
        }
        #endregion

        #region Initializer
        /// <summary>
        /// 初始化一个 MyLocationBubbleComponent 类的新实例
        /// </summary>
        /// <param name="screen">Screen</param>
        /// <param name="textBlockTextGenerator">文本生成器</param>
        public MyLocationBubbleComponent(Screen screen, TextBlockTextGenerator textBlockTextGenerator)
            : base(new DetailButtonBubble(textBlockTextGenerator))
        {
            Screen = screen;
            // Reuses the button bubble handed to the base constructor as a DetailButtonBubble so
            // its detail colour can be set.
            DetailButtonBubble = ButtonBubble as DetailButtonBubble;
            DetailButtonBubble.DetailColor = Color.FromNonPremultiplied(220, 220, 220, 255);
        }
        #endregion
        #region Implement interface
        /// <summary>
        /// 返回选择气泡
        /// </summary>
        /// <returns>AbstractBubbleSelector</returns>
        public AbstractBubbleSelector GetBubblator()
        {
            return this;
        }
        #endregion
        #region Event handlers
        public override bool HitSelect(Vector2 position)
        {
            if (!this.Enabled || !m_hasLocation)
            {
                return false;
            }
            double longitude, latitude;
            Screen.ConvertScreen2DToGeoCoordinate(position.X, position.Y, out longitude, out latitude);
            double left, top;
            // Screen corners at top-left and bottom-right of the hit square, turned into
            // geographic coordinates.
            Screen.ConvertScreen2DToGeoCoordinate(position.X - m_hitDistance, position.Y - m_hitDistance, out left, out top);
            double right, bottom;
            Screen.ConvertScreen2DToGeoCoordinate(position.X + m_hitDistance, position.Y + m_hitDistance, out right, out bottom);

            // The min and max checks order the two corners, since a lower screen point can map to
            // a smaller latitude; for tops at 500 and bottoms at 300 the rectangle starts at 300
            // with height 200.
            double minLongititude = Double.MaxValue,
                   minLatitide = Double.MaxValue,
                   maxLongititude = Double.MinValue,
                   maxLatilude = Double.MinValue;

            if (left < minLongititude)
            {
                minLongititude = left;
            }
            if (left > maxLongititude)
            {
                maxLongititude = left;
            }

            if (top < minLatitide)
            {
                minLatitide = top;
            }
            if (top > maxLatilude)
            {
                maxLatilude = top;
            }

            if (right < minLongititude)
            {
                minLongititude = right;
            }
            if (right > maxLongititude)
            {
                maxLongititude = right;
            }

            if (bottom < minLatitide)
            {
                minLatitide = bottom;
            }
            if (bottom > maxLatilude)
            {
                maxLatilude = bottom;
            }
            // Coordinates are cut to integers to match the integer stored location;
            // Rectangle.Contains includes the left and top edges but not the right and bottom.
            var rect = new Rectangle((int)minLongititude, (int)minLatitide, (int)(maxLongititude - minLongititude), (int)(maxLatilude - minLatitide));
            if (rect.Contains(m_location))
            {
                Longitude = m_location.X;
                Latitude = m_location.Y;
                TextContent = m_text;
                // A new bubble is built on every hit, carrying the current accuracy text and this
                // component as Sender for positioning.
                DetailBubble = new MyDetailButtonBubble(Longitude, Latitude, TextContent, ButtonBubble, Screen) { Sender = this, Detail = GenerateDetailText(m_accuracy), DetailButtonBubble = DetailButtonBubble };
                Prepare(DetailBubble);
                return true;
            }
            return false;
        }
        #endregion
        #region Public method
        /// <summary>
        /// Only the known flag is cleared; the stored position, the accuracy and any existing
        /// bubble stay as they are.
        /// </summary>
        public void Reset()
        {
            m_hasLocation = false;
        }
        /// <summary>
        /// 设置当前位置
        /// </summary>
        /// <param name="longitude">经度值</param>
        /// <param name="latitude">纬度值</param>
        /// <param name="accuracy">精度值，单位米</param>
        public void SetMyLocation(int longitude, int latitude, double accuracy)
        {
            var originalLocation = m_location;
            var originalAcuracy = m_accuracy;

            m_location = new Point(longitude, latitude);
            // NaN or anything over 2000 metres is stored as 2000, so the bubble then reads a 2 km
            // accuracy.
            if (double.IsNaN(accuracy) || accuracy > 2000)
            {
                m_accuracy = 2000;
            }
            else
            {
                m_accuracy = (int)accuracy;
            }

            m_hasLocation = true;

            if (DetailBubble != null)
            {
                // Only the parts that changed are pushed into an open bubble; updates made before
                // any bubble exists just update the stored fields.
                if(originalLocation != m_location)
                {
                    DetailBubble.UpdateLocation(longitude, latitude);
                }
                if (originalAcuracy != m_accuracy)
                {
                    DetailBubble.UpdateDetail(GenerateDetailText(m_accuracy));
                }
            }
        }

        /// <summary>
        /// 设置当前位置
        /// </summary>
        /// <param name="longitude">经度</param>
        /// <param name="latitude">纬度</param>
        public void SetLocation(int longitude, int latitude)
        {
            var originalLocation = m_location;
            m_location = new Point(longitude, latitude);
            m_hasLocation = true;
            if (DetailBubble != null && originalLocation != m_location)
            {
                DetailBubble.UpdateLocation(longitude, latitude);
            }
        }

        /// <summary>
        /// 设置精度
        /// </summary>
        /// <param name="accuracy"></param>
        public void SetAccuracy(double accuracy)
        {
            var originalAcuracy = m_accuracy;
            if (double.IsNaN(accuracy))
            {
                // Unlike SetMyLocation, NaN becomes int.MaxValue and there is no upper limit, so
                // the bubble shows the invalid-value text.
                m_accuracy = int.MaxValue;
            }
            else
            {
                m_accuracy = (int)accuracy;
            }
            if (DetailBubble != null && originalAcuracy != m_accuracy)
            {
                DetailBubble.UpdateDetail(GenerateDetailText(m_accuracy));
            }
        }
        /// <summary>
        /// Builds the bubble's accuracy text: 850 gives metres, 1234 gives Math.Round(1.234, 1) =
        /// 1.2 km, and negative values or int.MaxValue give the invalid-value text.
        /// </summary>
        private string GenerateDetailText(int accuracy)
        {
            if (accuracy == int.MaxValue || accuracy < 0)
            {
                return "无效值";
            }
            if (accuracy < 1000)
            {
                return string.Format("精度:{0}m", accuracy);
            }
            var km = Math.Round(accuracy / 1000f,1);
            return string.Format("精度:{0}km", km);
        }
        #endregion
    }
}
