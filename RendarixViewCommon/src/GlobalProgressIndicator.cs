/*
 * Shares one ProgressIndicator across the app and keeps a reference count of pending work.
 * Increment shows the tray and starts the indeterminate animation when the count goes from 0 to 1.
 * Decrement stops it when the count returns to 0, so every Increment needs a matching Decrement.
 * UI changes are queued on the indicator's dispatcher because the counter is updated with
 * Interlocked and may be touched from other threads.
 */
using Microsoft.Phone.Shell;
using Elnodor.WindowsPhone;
using Microsoft.Phone.Controls;

namespace Rendarix.View.Common
{
    /// <summary>
    /// 全局进度条
    /// </summary>
    public static class GlobalProgressIndicator
    {
        /// <summary>
        /// 单实例，保证这个 GlobalProgressIndicator 类是独占的
        /// </summary>
        public static readonly ProgressIndicator Current;

        static GlobalProgressIndicator()
        {
            Current = new ProgressIndicator();
            m_counter = 0;

            // 默认参数的设置
            Current.IsIndeterminate = false;
            Current.IsVisible = true;
            SystemTray.IsVisible = true;
            // By default the tray stays visible in portrait once the count drops back to zero.
            PortraitVisibile = true;
        }

        /// <summary>
        /// 统计
        /// </summary>
        private static int m_counter;

        /// <summary>
        /// 减少统计
        /// 当统计为0的时候，隐藏掉进度条
        /// </summary>
        public static void Decrement()
        {
            if (System.Threading.Interlocked.Decrement(ref m_counter) == 0)
            {
                Current.Dispatcher.BeginInvoke(delegate
                {
                    // In landscape the tray is always hidden; in portrait it follows
                    // PortraitVisibile.
                    switch (GlobalPhoneResource.PageOrientation)
                    {
                        case PageOrientation.Landscape:
                        case PageOrientation.LandscapeLeft:
                        case PageOrientation.LandscapeRight:
                            SystemTray.IsVisible = false;
                            break;
                        default:
                            SystemTray.IsVisible = PortraitVisibile;
                            break;
                    }
                    Current.IsIndeterminate = false;
                });
            }
        }

        /// <summary>
        /// 增加统计
        /// 当统计不为0的时候，显示进度条
        /// </summary>
        public static void Increment()
        {
            if (System.Threading.Interlocked.Increment(ref m_counter) == 1)
            {
                Current.Dispatcher.BeginInvoke(delegate
                {
                    SystemTray.IsVisible = true;
                    Current.IsIndeterminate = true;
                });
            }
        }

        /// <summary>
        /// 重置
        /// 重置统计
        /// </summary>
        public static void Reset()
        {
            // Only zeroes the count; it leaves the tray and the indicator as they are.
            System.Threading.Interlocked.Exchange(ref m_counter, 0);
        }


        public static bool PortraitVisibile { get; set; }
    }
}
