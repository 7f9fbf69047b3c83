/*
 * Event data for a hit on a map bubble: an integer longitude and latitude, the bubble's content
 * text and a POI type string. All are plain settable properties with no validation.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Elnodor.LBS.View
{
    /// <summary>
    /// 命中气泡的时候抛出的事件参数对象
    /// </summary>
    public class ViewBubbleHittedEventArgs : EventArgs
    {
        /// <summary>
        /// 经度
        /// </summary>
        public int Longitude
        {
            get;
            set;
        }

        /// <summary>
        /// 纬度
        /// </summary>
        public int Latitude
        {
            get;
            set;
        }

        /// <summary>
        /// 内容
        /// </summary>
        public String Content
        {
            get;
            set;
        }

        /// <summary>
        /// POI类型
        /// </summary>
        public string POIType
        {
            get;
            set;
        }
    }
}
