/*
 * One-way binding converter that turns a count of seconds into Chinese duration text. Seconds are
 * rounded up to whole minutes, with a minimum of one minute. From 60 minutes on, the text is split
 * into hours and remaining minutes, and the minutes part is left out when it is zero.
 */
using System;
using System.Windows.Data;
using Elnodor.WindowsPhone;
using Microsoft.Phone.Controls;
namespace Rendarix.View.ValdeVex
{
    /// <summary>
    /// 转化时间
    /// </summary>
    public class SecondToMinuteConverter : IValueConverter
    {
        /// <summary>
        /// 转化时间1秒到1分钟
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var returnValue = string.Empty;

            // System.Convert.ToInt32 maps null to 0, which shows as one minute; non-numeric input
            // throws.
            var second = System.Convert.ToInt32(value);
            var minute = 0;

            // Anything under 60 seconds, including 0 and negative values, shows as one minute.
            if (second < 60)
            {
                return "1分钟";
            }
            else
            {
                // Seconds are rounded up: 120 gives 2 minutes, and 121 gives 3.
                if (second % 60 == 0)
                {
                    minute = second / 60;
                }
                else
                {                    
                    minute = second / 60 + 1;
                }

                // Rounding is done before the hour check, so 3599 s becomes 60 minutes and shows
                // as "1小时"; 3661 s becomes 62 minutes and shows as "1小时2分".
                if (minute < 60)
                {
                    returnValue = minute.ToString() + "分钟";
                }
                else
                {
                    // 整数
                    if (minute % 60 == 0)
                    {
                        var hour = minute / 60;
                        returnValue = hour.ToString() + "小时";
                    }
                    else
                    {
                        var hour = minute / 60;
                        returnValue = hour.ToString() + "小时" + (minute % 60).ToString() + "分";
                    }
                }

                return returnValue;
            }
        }


        /// <summary>
        /// 不支持反向转换
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only one-way bindings can use this converter.
            throw new NotSupportedException();
        }
    }
}
