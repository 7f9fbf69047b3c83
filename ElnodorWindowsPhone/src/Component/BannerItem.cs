/*
 * Measures and draws one item of a banner line: its width is the margin plus every element's
 * width, its height the tallest element's.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Elnodor.WindowsPhone.Component
{
    /// <summary>
    /// 条目项：一行里的一组元素，前面留出 Margin 像素。元素从左到右排列，竖直居中。
    /// </summary>
    public class BannerItem
    {
        public BannerItem(float margin, BannerLine bannerLine)
        {
            Margin = margin;
            BannerEleCollection = new List<BannerEle>();
        }

        public float Margin { get; private set; }

        public List<BannerEle> BannerEleCollection { get; private set; }

        /// <summary>
        /// The margin and the elements side by side.
        /// </summary>
        public Vector2 Size
        {
            get
            {
                // An item without elements measures Margin wide and 0 high.
                Vector2 size = new Vector2(Margin, 0);
                foreach (BannerEle ele in BannerEleCollection)
                {
                    Vector2 eleSize = ele.Size;
                    size.X += eleSize.X;
                    size.Y = Math.Max(size.Y, eleSize.Y);
                }
                return size;
            }
        }

        /// <summary>
        /// Draws the elements at the position, the left ones first; height is the line's.
        /// </summary>
        public void Draw(Vector2 position, float height)
        {
            float x = position.X + Margin;
            // Makes two passes over one list: Left elements in list order, then Right ones, each
            // starting where the last ended, so no Right element sits left of a Left one.
            foreach (BannerElePosType posType in new[] { BannerElePosType.Left, BannerElePosType.Right })
            {
                foreach (BannerEle ele in BannerEleCollection)
                {
                    if (ele.PosType == posType)
                    {
                        Vector2 eleSize = ele.Size;
                        // Centres each element vertically in the line: a 20-pixel element in a
                        // 30-pixel line is drawn 5 pixels down.
                        ele.Draw(new Vector2(x, position.Y + (height - eleSize.Y) / 2));
                        x += eleSize.X;
                    }
                }
            }
        }
    }
}
