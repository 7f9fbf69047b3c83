// Stand-in for the phone's theme resources (the dark theme with the blue accent), for this
// project's phone host: the fonts, sizes, colours, brushes, visibilities and text styles that the
// phone puts under every application's resources and that this project's XAML and code name.
using System;
using System.Windows.Controls;
using System.Windows.Media;

namespace System.Windows
{
    /// <summary>
    /// Builds the host's theme dictionary once, on first use of the class. Font sizes are stored
    /// first, then a Color entry and a SolidColorBrush entry for each AddColor name, then two
    /// visibilities. The TextBlock styles come last, because their setters copy values already in
    /// the dictionary; a size or brush added after the TextStyle call that reads it would give that
    /// setter null.
    /// </summary>
    internal static class ThemeResources
    {
        internal static readonly ResourceDictionary Dictionary = Create();

        private static ResourceDictionary Create()
        {
            var d = new ResourceDictionary();
            d["PhoneFontFamilyNormal"] = new FontFamily("Segoe WP");
            d["PhoneFontSizeSmall"] = 18.667;
            d["PhoneFontSizeNormal"] = 20.0;
            d["PhoneFontSizeMedium"] = 22.667;
            d["PhoneFontSizeMediumLarge"] = 25.333;
            d["PhoneFontSizeLarge"] = 32.0;
            d["PhoneFontSizeExtraLarge"] = 42.667;
            d["PhoneFontSizeExtraExtraLarge"] = 72.0;
            d["PhoneFontSizeHuge"] = 186.667;

            AddColor(d, "PhoneForeground", Color.FromArgb(0xFF, 0xFF, 0xFF, 0xFF));
            AddColor(d, "PhoneBackground", Color.FromArgb(0xFF, 0x00, 0x00, 0x00));
            AddColor(d, "PhoneContrastForeground", Color.FromArgb(0xFF, 0x00, 0x00, 0x00));
            AddColor(d, "PhoneContrastBackground", Color.FromArgb(0xFF, 0xFF, 0xFF, 0xFF));
            AddColor(d, "PhoneAccent", Color.FromArgb(0xFF, 0x1B, 0xA1, 0xE2));
            AddColor(d, "PhoneSubtle", Color.FromArgb(0x99, 0xFF, 0xFF, 0xFF));
            AddColor(d, "PhoneChrome", Color.FromArgb(0xFF, 0x1F, 0x1F, 0x1F));
            AddColor(d, "PhoneTextBox", Color.FromArgb(0xBF, 0xFF, 0xFF, 0xFF));
            AddColor(d, "PhoneTextBoxReadOnly", Color.FromArgb(0x77, 0x00, 0x00, 0x00));
            d["PhoneDarkThemeVisibility"] = Visibility.Visible;
            d["PhoneLightThemeVisibility"] = Visibility.Collapsed;

            d["PhoneTextNormalStyle"] = TextStyle(d, "PhoneFontSizeNormal", "PhoneForegroundBrush");
            d["PhoneTextSubtleStyle"] = TextStyle(d, "PhoneFontSizeNormal", "PhoneSubtleBrush");
            d["PhoneTextLargeStyle"] = TextStyle(d, "PhoneFontSizeLarge", "PhoneForegroundBrush");
            d["PhoneTextTitle1Style"] = TextStyle(d, "PhoneFontSizeExtraExtraLarge", "PhoneForegroundBrush");
            d["PhoneTextTitle2Style"] = TextStyle(d, "PhoneFontSizeLarge", "PhoneForegroundBrush");
            return d;
        }

        private static void AddColor(ResourceDictionary d, string name, Color color)
        {
            d[name + "Color"] = color;
            d[name + "Brush"] = new SolidColorBrush(color);
        }

        private static Style TextStyle(ResourceDictionary d, string fontSize, string foreground)
        {
            var style = new Style(typeof(TextBlock));
            style.Setters.Add(new Setter(DependencyProperty.Lookup(typeof(TextBlock), "FontFamily"), d["PhoneFontFamilyNormal"]));
            style.Setters.Add(new Setter(DependencyProperty.Lookup(typeof(TextBlock), "FontSize"), d[fontSize]));
            style.Setters.Add(new Setter(DependencyProperty.Lookup(typeof(TextBlock), "Foreground"), d[foreground]));
            style.Setters.Add(new Setter(DependencyProperty.Lookup(typeof(TextBlock), "Margin"), new Thickness(12, 0, 12, 0)));
            return style;
        }
    }
}
