/*
 * Formats a bus line for a detail binding. A BusLineInfo becomes one line of text with its first
 * and last departure times, its interval in minutes and its station count. Any other value,
 * including null, yields null.
 */
using System;
using System.Windows.Data;
using Elnodor.LBS;

namespace Rendarix.View.ValdeVex
{
    public class BusLineInfoToDetailConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The is test also rejects null, so the as cast below cannot produce null.
            if (value is BusLineInfo)
            {
                var line = value as BusLineInfo;
                return String.Format("首末车时间: {0}-{1}  车隔: {2}分  共{3}站", line.StartTime, line.EndTime, line.IntervalTime, line.StationCount);
            }
            else
            {
                return null;
            }            
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
