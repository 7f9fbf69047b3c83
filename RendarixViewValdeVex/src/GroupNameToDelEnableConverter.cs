/*
 * Turns a favorite group name into a bool that is false for the two built-in group names and true
 * for every other value. Null or non-string input falls to the default branch and yields true.
 * ConvertBack throws, so bindings using this converter must be one-way.
 */
using System;
using System.Windows.Data;
using Elnodor.LBS.Favorites;

namespace Rendarix.View.ValdeVex
{
    public class GroupNameToDelEnableConverter : System.Windows.Data.IValueConverter
    {
        #region IValueConverter 成员

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string keyDic = value as string;
            switch (keyDic)
            {
                case "电子眼":
                case "家":
                    return false;
                default:
                    return true;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
