/*
 * Lays out a banner's lines top to bottom, with a fixed gap above, between and below them. Height
 * and Draw walk the same list with the same gap, so the drawn lines fill exactly the height
 * reported.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Elnodor.WindowsPhone.Component
{
    /// <summary>
    /// 条目基类：若干行，自上而下排列。A component sets its lines and shows the banner with
    /// BannerComponent.SetBanner; Key and Hit are the component's.
    /// </summary>
    public abstract class SeniorBannerBase : IBanner
    {
        private const float LINE_INTERVAL = 4;

        protected SeniorBannerBase(BannerComponent bannerComponent)
        {
            BannerLineCollection = new List<BannerLine>();
        }

        public List<BannerLine> BannerLineCollection { get; private set; }

        public abstract int Key { get; }

        public abstract void Hit(Vector2 hitPos);

        /// <summary>
        /// 设置条目的各行
        /// </summary>
        public void SetBannerLineCollection(List<BannerLine> bannerLineCollection)
        {
            BannerLineCollection = bannerLineCollection;
        }

        public float Height
        {
            get
            {
                // Starts with the top gap and adds each line plus the gap under it: lines of 20
                // and 30 give 4 + 24 + 34 = 62, and no lines give 4.
                float height = LINE_INTERVAL;
                foreach (BannerLine line in BannerLineCollection)
                {
                    height += line.Height + LINE_INTERVAL;
                }
                return height;
            }
        }

        public void Draw(Vector2 position)
        {
            // position is a copy, so moving it down leaves the caller's value as it was.
            position.Y += LINE_INTERVAL;
            foreach (BannerLine line in BannerLineCollection)
            {
                line.Draw(position);
                position.Y += line.Height + LINE_INTERVAL;
            }
        }
    }
}
