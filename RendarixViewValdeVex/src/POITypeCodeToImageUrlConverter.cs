using System;
using System.Windows.Data;
using Rendarix.View.Common;
namespace Rendarix.View.ValdeVex
{
    /// <summary>
    /// 将POITYPECODE的转换成图片。
    /// </summary>
    public class POITypeCodeToImageUrlConverter : IValueConverter
    {
        /// <summary>
        /// 数据转换方法。
        /// </summary>
        /// <param name="value">待转换的值。</param>
        /// <param name="targetType">转换目标数据类型。</param>
        /// <param name="parameter">附加参数。</param>
        /// <param name="culture">区域信息。</param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Anything that is not a string, null included, gives null, so the binding shows no
            // image instead of failing on the cast.
            if (!(value is string)) return null;
            return POICodeToNameConverter.GetPOIDayImageUrl((string)value);
        }

        /// <summary>
        /// ConvertBack转换方法。
        /// </summary>
        /// <param name="value">待转换的值。</param>
        /// <param name="targetType">转换目标数据类型。</param>
        /// <param name="parameter">附加参数。</param>
        /// <param name="culture">区域信息。</param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // One-way conversion only; a TwoWay binding ends up here and throws.
            throw new NotSupportedException();
        }
    }
}
