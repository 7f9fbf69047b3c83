using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Elnodor.LBS;

namespace Rendarix.View.Common
{
    public class AdminAreaToCollapsedConverter: IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only District is collapsed; every other AdminItemType stays visible. A null value
            // makes the unboxing cast throw, and bindings must be one way.
            if ((AdminItemType)value == AdminItemType.District)
            {
                return System.Windows.Visibility.Collapsed;
            }
            else
            {
                return System.Windows.Visibility.Visible;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
