/*
 * Binding converter that hides a control when the bound bool is true and shows it when false;
 * ConvertBack throws, so it only serves one-way bindings.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Microsoft.Phone.Controls;

namespace Rendarix.View.Common
{
    /// <summary>
    /// 将控件可见性绑定在某一个bool型的属性上，当这一属性值为true时，将控件可见性设置为collapsed
    /// </summary>
    public class BoolTrueToCollaspedConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value is unboxed directly, so a null or non-bool value throws instead of picking
            // a visibility.
            return ((bool)value) ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
