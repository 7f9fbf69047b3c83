/*
 * Maps a boxed Direction value to the path of an arrow image inside the Rendarix.View.ValdeVex
 * assembly so a binding can display it. Only the forward direction works, and ConvertBack throws.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Data;
using Elnodor.WindowsPhone;

namespace Rendarix.View.ValdeVex
{
    /// <summary>
    /// 实时导航的方向的转换器
    /// </summary>
    public class POIDirectionConverter : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// Every returned path is this component prefix followed by a file under /Images/Direction.
        /// </summary>
        private const string AssemblyName = "/Rendarix.View.ValdeVex;component";

        #region IValueConverter 成员

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null value throws on this unboxing cast before any case is tested.
            switch ((Direction)value)
            {
                case Direction.East:
                    return AssemblyName + "/Images/Direction/east.png";
                case Direction.SouthEast:
                    return AssemblyName + "/Images/Direction/southEast.png";
                case Direction.South:
                    return AssemblyName + "/Images/Direction/south.png";
                case Direction.SouthWest:
                    return AssemblyName + "/Images/Direction/southWest.png";
                case Direction.West:
                    return AssemblyName + "/Images/Direction/west.png";
                case Direction.NorthWest:
                    return AssemblyName + "/Images/Direction/northWest.png";
                case Direction.North:
                    return AssemblyName + "/Images/Direction/north.png";
                case Direction.NothEast:
                    return AssemblyName + "/Images/Direction/northEast.png";
                // Any value outside the eight named members gives null, so the bound image shows
                // nothing.
                default:
                    return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The binding must be one-way, because any write-back reaches this throw.
            throw new NotImplementedException();
        }

        #endregion
    }
}
