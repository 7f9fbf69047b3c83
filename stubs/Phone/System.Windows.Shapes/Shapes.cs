// Stand-in for Silverlight's shapes, for this project's phone host: the values a shape is given;
// nothing is drawn.
using System;
using System.Windows.Media;

namespace System.Windows.Shapes
{
    public abstract class Shape : FrameworkElement
    {
        public Brush Fill { get; set; }
    }

    public sealed class Polyline : Shape
    {
        public Polyline()
        {
            this.Points = new PointCollection();
        }

        public PointCollection Points { get; set; }
    }
}
