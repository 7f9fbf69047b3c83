using Microsoft.Xna.Framework;

namespace Elnodor.WindowsPhone.Component
{
    /// <summary>
    /// 条目元素：条目项里的一段文字或一个图标。
    /// </summary>
    public abstract class BannerEle
    {
        protected BannerEle(BannerItem bannerItem)
        {
            PosType = BannerElePosType.Left;
        }

        public BannerElePosType PosType { get; set; }

        /// <summary>
        /// 元素大小（像素）
        /// </summary>
        public abstract Vector2 Size { get; }

        /// <summary>
        /// Draws the element with its top left corner at the position.
        /// </summary>
        public abstract void Draw(Vector2 position);
    }
}
