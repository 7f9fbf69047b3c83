using Microsoft.Xna.Framework.Graphics;

namespace Elnodor.WindowsPhone.Component
{
    /// <summary>
    /// 地图页面的后台缓冲参数：XNAPageFramework 在页面显示地图时交给 SharedGraphicsDeviceManager。
    /// </summary>
    public static class PresentationParameters
    {
        /// <summary>
        /// 后台缓冲格式。
        /// </summary>
        public static SurfaceFormat BackBufferFormat = SurfaceFormat.Color;

        /// <summary>
        /// 多重采样数（0 为不采样）。
        /// </summary>
        public static int MultiSampleCount;
    }
}
