/*
 * Hides a bound element when its feedback time is negative and shows it otherwise; the conversion
 * is one-way.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Rendarix.View.Common
{
	/// <summary>
	/// 反馈时间到可见度的转换器
	/// </summary>
	public class FeedBackTimeToCollapsedConverter : IValueConverter
    {
		/// <summary>
		/// 转换并检查，如果value小于0就返回Collapsed，否则返回Visible
        /// </summary>
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// value must be a boxed double; zero counts as visible.
			if ((double)value < 0)
				return Visibility.Collapsed;
			else 
				return Visibility.Visible;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}
    }
}
