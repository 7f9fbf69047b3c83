/*
 * Turns a POI code string into an image URL by passing it to
 * POICodeToNameConverter.GetPOINightImageUrl.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Data;

namespace Rendarix.View.ValdeVex
{
    public class POITypeToImageUrlConverter : System.Windows.Data.IValueConverter
    {
        #region IValueConverter 成员

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is string)
            {
               return POICodeToNameConverter.GetPOINightImageUrl((string)value);
            }
            else
            {
                // Null or any non-string value yields null.
                return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only one-way bindings are supported.
            throw new NotImplementedException();
        }

        #endregion
    }
}
