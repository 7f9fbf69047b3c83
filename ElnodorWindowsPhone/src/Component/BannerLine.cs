/*
 * Places a line's items side by side and derives the line height from the tallest item.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Elnodor.WindowsPhone.Component
{
    /// <summary>
    /// 条目行：从左到右的几个条目项；行高是最高的项乘以 HeightScale。
    /// </summary>
    public class BannerLine
    {
        public BannerLine(float heightScale, BannerComponent bannerComponent)
        {
            HeightScale = heightScale;
            BannerItemCollection = new List<BannerItem>();
        }

        public float HeightScale { get; private set; }

        public List<BannerItem> BannerItemCollection { get; private set; }

        public float Height
        {
            get
            {
                float height = 0;
                foreach (BannerItem item in BannerItemCollection)
                {
                    height = MathHelper.Max(height, item.Size.Y);
                }
                // Items 20 and 30 high with HeightScale 1.5 give a 45-pixel line; an empty line is
                // 0 high.
                return height * HeightScale;
            }
        }

        /// <summary>
        /// Draws the items side by side from the position.
        /// </summary>
        public void Draw(Vector2 position)
        {
            float height = Height;
            foreach (BannerItem item in BannerItemCollection)
            {
                item.Draw(position, height);
                // position is a copy of the Vector2, so advancing it by each item's width, margin
                // included, leaves the caller's value as it was.
                position.X += item.Size.X;
            }
        }
    }
}
