/*
 * Keeps a process-wide count of opened details that never drops below zero and reports whether the
 * count is still within two.
 */
namespace Rendarix.View.Common
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;
    using Microsoft.Phone.Controls;

    public static class GlobalCount
    {
        static int NearByCount = 0;

        /// <summary>
        /// 添加详情
        /// </summary>
        public static bool AddDetail()
        {
            NearByCount++;
            // Refused calls are still counted. Starting from 0, the first two calls return true
            // and the third returns false, leaving the count at 3.
            return NearByCount <= 2;
        }
        /// <summary>
        /// 减去详情
        /// </summary>
        public static void RemoveDetail()
        {
            NearByCount--;
            // The clamp keeps extra removals from cancelling out later additions.
            if (NearByCount < 0)
                NearByCount = 0;
        }

        public static void ClearCount()
        {
            NearByCount = 0;
        }
    }

}
