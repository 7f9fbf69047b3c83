/*
 * Converts a bound guide code into a component resource path for a route-sign image. The switch
 * picks a file stem, and the result is the base path, the stem and ".png". Only one-way binding is
 * supported.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Elnodor.LBS;
namespace Rendarix.View.ValdeVex
{
    /// <summary>
    /// Maps a guide code to a PNG path under Images/RouteSign. For example, Left gives
    /// ".../RouteSign/TurnLeft.png". Unlisted codes fall back to TurnForward.
    /// </summary>
    public class RoadSignToImageUrlConverter : IValueConverter
    {
        public object Convert(object value,
                              Type targetType,
                              object parameter,
                              System.Globalization.CultureInfo culture)
        {
            // Resource path qualified by assembly name; the chosen stem and the extension are
            // appended at the end.
            string baseImageUrl = "/Rendarix.View.ValdeVex;component/Images/RouteSign/";
            string pic = "";

            // Unboxing cast: a null throws, and so does a boxed value of an unrelated type,
            // instead of reaching the default image.
            RGGuideCode code = (RGGuideCode)value;

            switch (code)
            {
                case RGGuideCode.LeftGoForwordPass: // Left Forward
                        pic = "TurnLeftForward";
                    break;
                case RGGuideCode.Left: // Left
                        pic = "TurnLeft";
                    break;
                case RGGuideCode.LeftBehind: // Left Back
                        pic = "TurnLeftBack";
                    break;
                case RGGuideCode.RightGoForwordPass: // Right Forward
                        pic = "TurnRightForward";
                    break;
                case RGGuideCode.Right: // Right
                        pic = "TurnRight";
                    break;
                case RGGuideCode.RightBehind: // Right Back
                        pic = "TurnRightBack";
                    break;
                case RGGuideCode.Uturn: //Back
                // The left and right U-turns share the turn-back image.
                case RGGuideCode.LeftUturn:
                case RGGuideCode.RightUturn:
                        pic = "TurnBack";
                    break;
                // These two codes select the loop entry image and the loop exit image.
                case RGGuideCode.环岛: //In Loop
                        pic = "InLoop";
                    break;
                case RGGuideCode.出环岛: // Out Loop
                    pic = "OutLoop";
                    break;
                // Every code not listed above, including any new enum members, gets the
                // TurnForward image.
                default:
                        pic = "TurnForward";
                    break;
            }

            // For example, RightBehind yields
            // "/Rendarix.View.ValdeVex;component/Images/RouteSign/TurnRightBack.png".
            return baseImageUrl + pic + ".png";
        }

        public object ConvertBack(object value,
                                  Type targetType,
                                  object parameter,
                                  System.Globalization.CultureInfo culture)
        {
            // Binding back is not supported, so a two-way binding throws here.
            throw new NotImplementedException();
        }
    }
}
