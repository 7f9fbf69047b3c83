using Microsoft.Xna.Framework;

namespace Elnodor.WindowsPhone.Component
{
    /// <summary>
    /// 条目：BannerComponent 在地图顶部显示的一块内容。
    /// </summary>
    public interface IBanner
    {
        /// <summary>
        /// Tells the banner from the other components' ones (BannerComponent.ClearBanner).
        /// </summary>
        int Key { get; }

        /// <summary>
        /// 条目的高度（像素）
        /// </summary>
        float Height { get; }

        /// <summary>
        /// A tap on the banner, in screen coordinates.
        /// </summary>
        void Hit(Vector2 hitPos);

        /// <summary>
        /// Draws the banner with its top left corner at the position.
        /// </summary>
        void Draw(Vector2 position);
    }
}
