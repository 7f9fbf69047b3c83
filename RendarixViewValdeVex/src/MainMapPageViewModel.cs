namespace Rendarix.View.ValdeVex
{
    /// <summary>
    /// 主地图页面的数据上下文。地图由 MapPanel 绘制，页面上没有绑定的数据。
    /// </summary>
    public class MainMapPageViewModel
    {
    }
}
