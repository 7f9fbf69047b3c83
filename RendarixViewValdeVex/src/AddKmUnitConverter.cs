/*
 * Value converter for one-way bindings that appends the kilometre unit text to whatever value
 * arrives; string concatenation turns a null value into just the unit.
 */
using System;
using System.Windows.Data;

namespace Rendarix.View.ValdeVex
{
    public class AddKmUnitConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value + " 公里";
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
