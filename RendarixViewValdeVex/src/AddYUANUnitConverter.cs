/*
 * Appends " 元" to any bound value for display, so a null becomes just " 元"; converting back
 * throws.
 */
using System;
using System.Windows.Data;
namespace Rendarix.View.ValdeVex
{
	public class AddYUANUnitConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, 
							  object parameter, System.Globalization.CultureInfo culture)
		{
			return value + " 元";
		}

		public object ConvertBack(object value, Type targetType, 
								  object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
