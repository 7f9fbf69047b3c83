namespace Rendarix.View.Common
{
    /// <summary>
    /// 页面之间的动画类型
    /// </summary>
    public enum AnimationType
    {
        /// <summary>菜单出现动画</summary>
        Flick, 
         
        /// <summary>菜单出现动画并且背景放大缩小</summary>
        Swivel 
    }
}
