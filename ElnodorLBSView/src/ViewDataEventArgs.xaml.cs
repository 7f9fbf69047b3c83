/*
 * Carries a replacement ViewData. Its setter is internal, so only code in this assembly can set
 * it.
 */
using System;
using System.Windows;
using Elnodor.WindowsPhone;

namespace Elnodor.LBS.View
{
    /// <summary>
    /// 视图数据相关的参数
    /// </summary>
    public class ViewDataEventArgs : EventArgs
    {
        /// <summary>
        /// 用于替换vewdata的视图数据
        /// </summary>
        public ViewData NewViewData
        {
            get;
            internal set;
        }
    }
}
