/*
 * Converts a boolean binding value into a Visibility, and the converter parameter picks the
 * direction: "front" shows the element when the value is true, "behind" shows it when the value is
 * false.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Animation;

namespace Rendarix.View.ValdeVex
{
    public class BusLinkTypeToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null value always collapses the element, whatever the parameter is.
            if (value == null)
            {
                return Visibility.Collapsed;
            }
            // The value is unboxed directly, so any non-bool value throws an InvalidCastException
            // instead of falling back to Collapsed.
            bool valueOfEnum = (bool)value;
            string param = (string)parameter;
            switch (param)
            {
                case "front":
                    if (valueOfEnum == false)
                    {
                        return Visibility.Collapsed;
                    }
                    else
                        if (valueOfEnum == true)
                        {
                            return Visibility.Visible;
                        }
                    break;
                case "behind":
                    if (valueOfEnum == false)
                    {
                        return Visibility.Visible;
                    }
                    else
                        if (valueOfEnum == true)
                        {
                            return Visibility.Collapsed;
                        }
                    break;
            }

            // Reached when the parameter is null or is neither "front" nor "behind".
            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
