/*
 * Turns a POI type code string into its top-level class name for one-way binding through
 * POICodeToNameConverter.GetBigTypeName; non-string input yields null, and converting back is
 * unsupported.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Rendarix.View.ValdeVex
{
    public class POITypeCodeToBigClassNameConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is string))
                return null;
            return POICodeToNameConverter.GetBigTypeName((string)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            //This action won't be executed
            throw new NotSupportedException();
        }
    }
}
