/*
 * Formats a bus line's start and end times as one "start-end" string for data binding by joining
 * their ToString results with a hyphen. Any other value gives null, and converting back is not
 * supported.
 */
using System;
using System.Windows.Data;
using Elnodor.LBS;

namespace Rendarix.View.ValdeVex
{
    public class BusStartToEndTimeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, 
            System.Globalization.CultureInfo culture)
        {
            if (value is BusLineInfo)
            {
                BusLineInfo busLineInfo = (BusLineInfo)value;

                return busLineInfo.StartTime.ToString() + "-" + busLineInfo.EndTime.ToString();
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, 
            System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
