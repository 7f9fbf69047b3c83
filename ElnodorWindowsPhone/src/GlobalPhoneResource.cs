using Microsoft.Phone.Controls;

namespace Elnodor.WindowsPhone
{
    /// <summary>
    /// 全局的手机状态
    /// </summary>
    public static class GlobalPhoneResource
    {
        /// <summary>
        /// 当前页面的方向
        /// </summary>
        public static PageOrientation PageOrientation { get; set; }

        /// <summary>
        /// 程序从墓碑状态恢复：页面回到主页面，离开时清除
        /// </summary>
        public static bool IsTombBack { get; set; }
    }
}
