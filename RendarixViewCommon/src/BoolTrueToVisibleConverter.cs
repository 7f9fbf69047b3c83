/*
 * Binding converter that turns true into Visible and false into Collapsed; ConvertBack throws, so
 * it only supports one-way bindings.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace Rendarix.View.Common
{

    public class BoolTrueToVisibleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null or non-bool value makes the unboxing cast throw.
            return ((bool)value) ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
