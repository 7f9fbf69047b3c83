/*
 * Holds two one-way value converters. The first turns a FavoriteType into its display label. The
 * second prefixes a destination label to any value. Both ConvertBack methods throw
 * NotImplementedException.
 */
using System;
using Elnodor.WindowsPhone;
using System.Windows;
using Elnodor.LBS;
using Elnodor.LBS.Favorites;

namespace Rendarix.View.ValdeVex
{
    public class FavoriteTypeToStringConverter : System.Windows.Data.IValueConverter
    {

        #region IValueConverter 成员

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The unboxing cast throws if the bound value is null or is not a FavoriteType.
            var favoriteType = (FavoriteType)value;
            switch (favoriteType)
            {
                case FavoriteType.Foods:
                    return "餐饮";
                case FavoriteType.Friend:
                    return "好友地址";
                case FavoriteType.Game:
                    return "游乐场所";
                case FavoriteType.Home:
                    return "家";
                case FavoriteType.TeleEye:
                    return "电子眼";
                case FavoriteType.Other:
                    return "其他兴趣点";
                // Enum values without a label convert to null, so the bound text shows nothing.
                default:
                    return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }

    public class AddDestinationTextConverter : System.Windows.Data.IValueConverter
    {

        #region IValueConverter 成员

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // String concatenation treats null as empty, so a null value yields just the prefix.
            return "终点:" + value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion
    }

}
