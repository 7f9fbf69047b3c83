/*
 * A UserControl that exposes the resources of its own XAML through read-only properties, so code
 * can read theme font sizes, colors, brushes, visibilities and styles by name. Each getter looks
 * up a fixed key in this control's Resources on every access and casts the result to the
 * property's type. A stored value of another type makes the cast throw.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Rendarix.View.Common
{
    public partial class XamlTheme : UserControl
    {
        public XamlTheme()
        {
            // The getters read only this control's Resources, so they rely on the content loaded
            // by InitializeComponent.
            InitializeComponent();
        }

        #region 工具方法

        #region Fonts 字体

        /// <summary>
        /// Font sizes are unboxed, so each of these resources must hold a double; a value of
        /// another numeric type throws.
        /// </summary>
        public double PhoneFontSizeSmall
        {
            get { return (double)Resources["PhoneFontSizeSmall"]; }
        }

        public double PhoneFontSizeNormal
        {
            get { return (double)Resources["PhoneFontSizeNormal"]; }
        }

        public double PhoneFontSizeMedium
        {
            get { return (double)Resources["PhoneFontSizeMedium"]; }
        }

        public double PhoneFontSizeMediumLarge
        {
            get { return (double)Resources["PhoneFontSizeMediumLarge"]; }
        }

        public double PhoneFontSizeLarge
        {
            get { return (double)Resources["PhoneFontSizeLarge"]; }
        }

        public double PhoneFontSizeExtraLarge
        {
            get { return (double)Resources["PhoneFontSizeExtraLarge"]; }
        }

        public double PhoneFontSizeExtraExtraLarge
        {
            get { return (double)Resources["PhoneFontSizeExtraExtraLarge"]; }
        }

        public double PhoneFontSizeHuge
        {
            get { return (double)Resources["PhoneFontSizeHuge"]; }
        }
        #endregion

        #region Colors 颜色


        /// <summary>
        /// PhoneContrastForegroundColor：高对比前景色
        /// </summary>
        public Color PhoneContrastForegroundColor
        {
            // Colors are unboxed Color structs, so the caller gets its own copy of the value.
            get { return (Color)Resources["PhoneContrastForegroundColor"]; }
        }

        /// <summary>
        /// PhoneContrastBackgroundColor：高对比背景色
        /// </summary>
        public Color PhoneContrastBackgroundColor
        {
            get { return (Color)Resources["PhoneContrastBackgroundColor"]; }
        }

        /// <summary>
        /// PhoneContrastForegroundBrush：高对比前景色
        /// </summary>
        public SolidColorBrush PhoneContrastForegroundBrush
        {
            // Brush getters return the object stored in the dictionary, not a new brush.
            get { return (SolidColorBrush)Resources["PhoneContrastForegroundBrush"]; }
        }

        /// <summary>
        /// PhoneContrastBackgroundBrush：高对比背景色
        /// </summary>
        public SolidColorBrush PhoneContrastBackgroundBrush
        {
            get { return (SolidColorBrush)Resources["PhoneContrastBackgroundBrush"]; }
        }

        public Color PhoneAccentColor
        {
            get { return (Color)Resources["PhoneAccentColor"]; }
        }

        public SolidColorBrush PhoneAccentBrush
        {
            get { return (SolidColorBrush)Resources["PhoneAccentBrush"]; }
        }

        public Color PhoneSubtleColor
        {
            get { return (Color)Resources["PhoneSubtleColor"]; }
        }

        public SolidColorBrush PhoneSubtleBrush
        {
            get { return (SolidColorBrush)Resources["PhoneSubtleBrush"]; }
        }

        /// <summary>
        /// TransparentBrush：透明色
        /// </summary>
        public SolidColorBrush PhoneTransparentBrush
        {
            // The property name differs from its key: it reads the resource named
            // TransparentBrush.
            get { return (SolidColorBrush)Resources["TransparentBrush"]; }
        }
        #endregion

        #region Visibility 显示风格
        /// <summary>
        /// PhoneDarkThemeVisibility:当为Dark主题时为显示状态,否则为隐藏状态
        /// </summary>
        public Visibility PhoneDarkThemeVisibility
        {
            // The theme visibilities are unboxed Visibility values; which one is visible depends
            // on what the resource holds.
            get { return (Visibility)Resources["PhoneDarkThemeVisibility"]; }
        }

        /// <summary>
        /// PhoneLightThemeVisibility:当为Light主题时为显示状态,否则为隐藏状态
        /// </summary>
        public Visibility PhoneLightThemeVisibility
        {
            get { return (Visibility)Resources["PhoneLightThemeVisibility"]; }
        }
        #endregion

        #region Style
        /// <summary>
        /// Style getters return the stored Style objects under the same names as their keys.
        /// </summary>
        public Style PhoneTextBlockStyle
        {
            get { return (Style)Resources["PhoneTextBlockStyle"]; }
        }

        public Style CustomButtonStyle
        {
            get { return (Style)Resources["CustomButtonStyle"]; }
        }

        public Style CustomPhoneCheckBoxStyle
        {
            get { return (Style)Resources["CustomPhoneCheckBoxStyle"]; }
        }

        public Style CustomScrollViewerStyle
        {
            get { return (Style)Resources["CustomScrollViewerStyle"]; }
        }

        public Style CustomTextBoxStyle
        {
            get { return (Style)Resources["CustomTextBoxStyle"]; }
        }
        /// <summary>
        /// The list box style is looked up like the other custom styles, by its exact key.
        /// </summary>
        public Style CustomListBoxStyle
        {
            get { return (Style)Resources["CustomListBoxStyle"]; }
        }
        /// <summary>
        /// Returns the style stored under BorderTextBlockStyle, cast to Style.
        /// </summary>
        public Style BorderTextBlockStyle
        {
            get { return (Style)Resources["BorderTextBlockStyle"]; }
        }
        #endregion

        #endregion
    }
}
