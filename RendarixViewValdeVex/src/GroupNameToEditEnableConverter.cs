/*
 * Binding converter that disables editing for the group names 电子眼 and 家 and enables it for any
 * other value, including null or non-string input.
 */
using System;
using System.Windows.Data;

namespace Rendarix.View.ValdeVex
{
    public class GroupNameToEditEnableConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string str=value as string;
            switch (str)
            {
                case "电子眼": return false;
                case "家": return false;
            }
            return true; 
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
