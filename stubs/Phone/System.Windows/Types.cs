// Stand-in for Silverlight's small System.Windows value types and enums, for this project's phone
// host: plain values, no layout behind them.
using System;
using System.Globalization;

namespace System.Windows
{
    /// <summary>
    /// Plain value holders with no layout or range checks behind them. Each struct stores only what
    /// its constructor is given, and Thickness and Point print their parts separated by commas in
    /// the invariant culture.
    /// </summary>
    public enum Visibility
    {
        Visible = 0,
        Collapsed = 1,
    }

    public enum HorizontalAlignment
    {
        Left = 0,
        Center = 1,
        Right = 2,
        Stretch = 3,
    }

    public enum VerticalAlignment
    {
        Top = 0,
        Center = 1,
        Bottom = 2,
        Stretch = 3,
    }

    public enum TextWrapping
    {
        Wrap = 1,
        NoWrap = 2,
    }

    public enum GridUnitType
    {
        Auto = 0,
        Pixel = 1,
        Star = 2,
    }

    public struct Thickness
    {
        public Thickness(double uniformLength)
            : this(uniformLength, uniformLength, uniformLength, uniformLength)
        {
        }

        public Thickness(double left, double top, double right, double bottom)
            : this()
        {
            this.Left = left;
            this.Top = top;
            this.Right = right;
            this.Bottom = bottom;
        }

        public double Left { get; set; }

        public double Top { get; set; }

        public double Right { get; set; }

        public double Bottom { get; set; }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}", Left, Top, Right, Bottom);
        }
    }

    public struct Point
    {
        public Point(double x, double y)
            : this()
        {
            this.X = x;
            this.Y = y;
        }

        public double X { get; set; }

        public double Y { get; set; }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0},{1}", X, Y);
        }
    }

    public struct Size
    {
        public Size(double width, double height)
            : this()
        {
            this.Width = width;
            this.Height = height;
        }

        public double Width { get; set; }

        public double Height { get; set; }
    }

    public struct GridLength
    {
        public GridLength(double pixels)
            : this(pixels, GridUnitType.Pixel)
        {
        }

        public GridLength(double value, GridUnitType type)
            : this()
        {
            this.Value = value;
            this.GridUnitType = type;
        }

        public static GridLength Auto
        {
            get { return new GridLength(1.0, GridUnitType.Auto); }
        }

        public double Value { get; private set; }

        public GridUnitType GridUnitType { get; private set; }
    }

    /// <summary>
    /// The length of a timeline: a time span.
    /// </summary>
    public struct Duration
    {
        private readonly TimeSpan? m_timeSpan;

        public Duration(TimeSpan timeSpan)
        {
            m_timeSpan = timeSpan;
        }

        public TimeSpan TimeSpan
        {
            // A Duration made with default holds no time span and reads as zero here, while the
            // platform's Duration throws when it has no time span.
            get { return m_timeSpan ?? TimeSpan.Zero; }
        }

        public static implicit operator Duration(TimeSpan timeSpan)
        {
            return new Duration(timeSpan);
        }
    }
}
