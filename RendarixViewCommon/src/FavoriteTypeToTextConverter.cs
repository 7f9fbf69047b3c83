namespace Rendarix.View.Common
{
    using System;
    using System.Windows.Data;

    using Elnodor.LBS.Favorites;

    /// <summary>
    /// 收藏夹类型转换
    /// </summary>
    public class FavoriteTypeToTextConverter : IValueConverter
    {
        /// <summary>
        /// Converts the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Direct unboxing with no null check: a null value throws NullReferenceException
            // before the switch is reached.
            var favType = (FavoriteType)value;

            switch (favType)
            {
                case FavoriteType.Home:
                    return "家";
                case FavoriteType.Game:
                    return "游乐场所";
                case FavoriteType.Foods:
                    return "餐饮";
                case FavoriteType.Friend:
                    return "好友地址";
                case FavoriteType.TeleEye:
                    return "电子眼";
                case FavoriteType.Other:
                    return "其他兴趣点";
            }

            // Any FavoriteType value without a case above ends here, so a new enum member needs
            // its own label or the binding throws InvalidCastException.
            throw new System.InvalidCastException();
        }

        /// <summary>
        /// Converts the back.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Conversion is one-way; bindings using this converter must not write labels back.
            throw new NotSupportedException();
        }
    }
}
