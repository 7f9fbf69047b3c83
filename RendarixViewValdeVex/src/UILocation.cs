using Microsoft.Xna.Framework;
using Elnodor.WindowsPhone;
namespace Rendarix.View.ValdeVex
{
    /// <summary>
    /// 定义界面位置
    /// </summary>
    public static class UILocation
    {
        /// <summary>
        /// 屏幕高度
        /// </summary>
        private const int SCREEM_HEIGHT = 800;

        /// <summary>
        /// 屏幕宽度
        /// </summary>
        private const int SCREEM_WIDTH = 480;

        /// <summary>
        /// GPS高度
        /// </summary>
        private const int GPS_TEXTURE_HEIGHT = 75;

        /// <summary>
        /// GPS宽度
        /// </summary>
        private const int GPS_TEXTURE_WIDTH = 75;

        /// <summary>
        /// 地图与屏幕距离
        /// </summary>
        private const int DistanceToBottom_Portrait = 5;

        /// <summary>
        /// 后退前进宽度
        /// </summary>
        private const int BACK_FORWARD_TEXTURE_WIDTH = 146;

        /// <summary>
        /// 后退前进高度
        /// </summary>
        private const int BACK_FORWARD_TEXTURE_HEIGHT = 64;

        /// <summary>
        /// 放大缩小高度
        /// </summary>
        private const int ZOOM_TEXTURE_HEIGHT = 64;

        /// <summary>
        /// 放大缩小宽度
        /// </summary>
        private const int ZOOM_TEXTURE_WIDTH = 146;

        /// <summary>
        /// GPS区域
        /// </summary>
        public static readonly Rectangle GPSButtonRegion = new Rectangle(3, 512, GPS_TEXTURE_WIDTH, GPS_TEXTURE_HEIGHT);

        /// <summary>
        /// 后退前进按钮区域
        /// </summary>
        public static readonly Rectangle BackForwardButtonRegion = new Rectangle(5, 654, BACK_FORWARD_TEXTURE_WIDTH, BACK_FORWARD_TEXTURE_HEIGHT);

        /// <summary>
        /// 放大缩小按钮区域
        /// </summary>
        public static readonly Rectangle ZoomInOutButtonRegion = new Rectangle(
      329,
      659,
      ZOOM_TEXTURE_WIDTH, ZOOM_TEXTURE_HEIGHT);

        /// <summary>
        /// 放大缩小方位微调
        /// </summary>
        static UILocation()
        {
            // The regions assume the 480 by 800 portrait screen. The zoom region spans x 329 to
            // 475, five short of the right edge, and the back/forward region spans x 5 to 151.
            var microAdjust = new Point(0, -5);
            ZoomInOutButtonRegion.Offset(microAdjust);
        }
    }
}
