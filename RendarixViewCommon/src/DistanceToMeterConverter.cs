/*
 * Formats a distance in metres as display text for one-way data binding.
 */
namespace Rendarix.View.Common
{
    using System;
    using System.Windows.Data;

    /// <summary>
    /// 距离转换器。
    /// </summary>
    public class DistanceToMeterConverter : IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// 将以米为单位的距离转换为文本，超过 1000 米时以公里显示（保留一位小数），-1 时返回 null。
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // value must be a boxed int or uint; any other type fails the unboxing.
            int distance;
            if (value is int)
                distance = (int)value;
            else
                distance = (int)(uint)value;
            if (distance == -1)
                return null;
            // Exactly 1000 stays in metres as 1000米, while 1500 is rounded to one decimal and
            // shows as 1.5公里. The text is formatted with the current culture, not the culture
            // argument.
            if (distance > 1000)
            {
                // 千米
                return (Math.Round((float)distance / 1000, 1)).ToString() + "公里";
            }
            else
            {
                return distance.ToString() + "米";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
