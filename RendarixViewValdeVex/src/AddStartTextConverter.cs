/*
 * Value converter that prefixes a bound value with the start-point label, so a value of "Zoo"
 * becomes the label followed by "Zoo", and a null value yields the label alone.
 */
using System;
using System.Windows.Data;

namespace Rendarix.View.ValdeVex
{
    public class AddStartTextConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return "起点:" + value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
