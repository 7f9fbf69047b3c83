/*
 * Turns an array of city items into a label giving how many there are, but only when the first
 * item is a city. Null, empty or non-city arrays give null, and converting back throws.
 */
using System;
using System.Windows.Data;
using Elnodor.LBS;

namespace Rendarix.View.Common
{
    public class BusCityCountConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }
            var array = (CityItem[])value;
            var length = array.Length;
            if (length == 0)
            {
                return null;
            }
            // Only the first element's type is checked; for example, three items whose first is a
            // city give "3个城市".
            if (array[0].AdminItemType == AdminItemType.City)
                return length + "个城市";
            else
                return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
