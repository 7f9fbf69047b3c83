/*
 * Binding converter that turns a PublicTransportRouteInfo into two lines of detail text: first the
 * first and last departure times, then the interval and the number of stations.
 */
using System;
using System.Windows.Data;
using Elnodor.LBS;
namespace Rendarix.View.ValdeVex
{
    /// <summary>
    /// 将PublicTransportRouteInfo对象转换为UI上显示的文字信息
    /// </summary>
    public class RouteInfoToDetailConverter : IValueConverter
    {
        /// <summary>
        /// 数据转换方法。
        /// </summary>
        /// <param name="value">待转换的值。</param>
        /// <param name="targetType">转换目标数据类型。</param>
        /// <param name="parameter">附加参数。</param>
        /// <param name="culture">区域信息。</param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {          
            // Fields are inserted as they are: StartTime and EndTime fill the first line,
            // InternalSecond fills the slot before 分, and StationCount fills the count before 站,
            // with Environment.NewLine between the lines.
            return string.Format("始末车时间{0}-{1}"+Environment.NewLine+"间隔{2}分  共{3}站",
                (value as PublicTransportRouteInfo).StartTime,
                (value as PublicTransportRouteInfo).EndTime,
                (value as PublicTransportRouteInfo).InternalSecond,
                (value as PublicTransportRouteInfo).StationCount);
        }

        /// <summary>
        /// ConvertBack转换方法。
        /// </summary>
        /// <param name="value">待转换的值。</param>
        /// <param name="targetType">转换目标数据类型。</param>
        /// <param name="parameter">附加参数。</param>
        /// <param name="culture">区域信息。</param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The conversion is one-way only; converting back always throws.
            throw new NotSupportedException();
        }
    }
}
