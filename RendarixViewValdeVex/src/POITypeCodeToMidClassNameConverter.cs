/*
 * Binding converter that turns a POI type code string into its child type name through
 * POICodeToNameConverter; any non-string value, null included, gives null.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Animation;

namespace Rendarix.View.ValdeVex
{
    public class POITypeCodeToMidClassNameConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (!(value is string))
            {
                return null;
            }
            return POICodeToNameConverter.GetPOIChildTypeName((string)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
