// Stand-in for Silverlight's System.Windows.Media (brushes, colours, fonts, transforms and
// projections, VisualTreeHelper), for this project's phone host: values only, nothing is drawn.
// Transforms and projections keep their values as dependency properties so storyboards can set
// them.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;

namespace System.Windows.Media
{
    /// <summary>
    /// Colours are plain ARGB bytes, while ScaleTransform and PlaneProjection keep their numbers
    /// through GetValue and SetValue with registered defaults of 1.0 for scales and 0.0 for
    /// projection values.
    /// </summary>
    public struct Color
    {
        public byte A { get; set; }

        public byte R { get; set; }

        public byte G { get; set; }

        public byte B { get; set; }

        public static Color FromArgb(byte a, byte r, byte g, byte b)
        {
            return new Color { A = a, R = r, G = g, B = b };
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "#{0:X2}{1:X2}{2:X2}{3:X2}", A, R, G, B);
        }
    }

    public static class Colors
    {
        public static Color Black
        {
            get { return Color.FromArgb(255, 0, 0, 0); }
        }

        public static Color White
        {
            get { return Color.FromArgb(255, 255, 255, 255); }
        }

        public static Color Transparent
        {
            get { return Color.FromArgb(0, 255, 255, 255); }
        }

        public static Color Gray
        {
            get { return Color.FromArgb(255, 128, 128, 128); }
        }

        public static Color Red
        {
            get { return Color.FromArgb(255, 255, 0, 0); }
        }
    }

    public abstract class Brush : DependencyObject
    {
    }

    public sealed class SolidColorBrush : Brush
    {
        public SolidColorBrush()
        {
        }

        public SolidColorBrush(Color color)
        {
            this.Color = color;
        }

        public Color Color { get; set; }

        public override string ToString()
        {
            return this.Color.ToString();
        }
    }

    public class FontFamily
    {
        public FontFamily(string familyName)
        {
            this.Source = familyName;
        }

        public string Source { get; private set; }

        public override string ToString()
        {
            return this.Source;
        }
    }

    public abstract class ImageSource : DependencyObject
    {
    }

    public enum Stretch
    {
        None = 0,
        Fill = 1,
        Uniform = 2,
        UniformToFill = 3,
    }

    public sealed class PointCollection : Collection<Point>
    {
    }

    /// <summary>
    /// With no layout, every transform maps a point onto itself.
    /// </summary>
    public abstract class GeneralTransform : DependencyObject
    {
        public bool TryTransform(Point inPoint, out Point outPoint)
        {
            outPoint = inPoint;
            return true;
        }
    }

    public abstract class Transform : GeneralTransform
    {
    }

    public sealed class MatrixTransform : Transform
    {
    }

    public sealed class ScaleTransform : Transform
    {
        public static readonly DependencyProperty ScaleXProperty = DependencyProperty.Register("ScaleX", typeof(double), typeof(ScaleTransform), new PropertyMetadata(1.0));

        public static readonly DependencyProperty ScaleYProperty = DependencyProperty.Register("ScaleY", typeof(double), typeof(ScaleTransform), new PropertyMetadata(1.0));

        public double ScaleX
        {
            get { return (double)GetValue(ScaleXProperty); }
            set { SetValue(ScaleXProperty, value); }
        }

        public double ScaleY
        {
            get { return (double)GetValue(ScaleYProperty); }
            set { SetValue(ScaleYProperty, value); }
        }

        /// <summary>
        /// CenterX and CenterY are plain properties in this stub, with no registered dependency
        /// property as Silverlight has, so nothing that sets values by dependency property reaches
        /// them.
        /// </summary>
        public double CenterX { get; set; }

        public double CenterY { get; set; }
    }

    public abstract class Projection : DependencyObject
    {
    }

    public sealed class PlaneProjection : Projection
    {
        public static readonly DependencyProperty LocalOffsetXProperty = Register("LocalOffsetX");

        public static readonly DependencyProperty LocalOffsetYProperty = Register("LocalOffsetY");

        public static readonly DependencyProperty LocalOffsetZProperty = Register("LocalOffsetZ");

        public static readonly DependencyProperty RotationXProperty = Register("RotationX");

        private static DependencyProperty Register(string name)
        {
            return DependencyProperty.Register(name, typeof(double), typeof(PlaneProjection), new PropertyMetadata(0.0));
        }

        public double LocalOffsetX
        {
            get { return (double)GetValue(LocalOffsetXProperty); }
            set { SetValue(LocalOffsetXProperty, value); }
        }

        public double LocalOffsetY
        {
            get { return (double)GetValue(LocalOffsetYProperty); }
            set { SetValue(LocalOffsetYProperty, value); }
        }

        public double LocalOffsetZ
        {
            get { return (double)GetValue(LocalOffsetZProperty); }
            set { SetValue(LocalOffsetZProperty, value); }
        }

        public double RotationX
        {
            get { return (double)GetValue(RotationXProperty); }
            set { SetValue(RotationXProperty, value); }
        }
    }

    /// <summary>
    /// The element tree as the stand-in keeps it: panel children, content, realised items, popup
    /// child.
    /// </summary>
    public static class VisualTreeHelper
    {
        public static int GetChildrenCount(DependencyObject reference)
        {
            var element = reference as UIElement;
            return element != null ? element.GetVisualChildren().Count : 0;
        }

        public static DependencyObject GetChild(DependencyObject reference, int childIndex)
        {
            return ((UIElement)reference).GetVisualChildren()[childIndex];
        }

        public static DependencyObject GetParent(DependencyObject reference)
        {
            var element = reference as UIElement;
            return element != null ? element.m_parent : null;
        }
    }
}
