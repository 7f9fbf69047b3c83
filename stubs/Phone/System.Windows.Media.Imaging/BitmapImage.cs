// Stand-in for Silverlight's BitmapImage, for this project's phone host: an image source that
// keeps its URI (images are not decoded or drawn).
using System;

namespace System.Windows.Media.Imaging
{
    public abstract class BitmapSource : ImageSource
    {
    }

    public sealed class BitmapImage : BitmapSource
    {
        public BitmapImage(Uri uriSource)
        {
            this.UriSource = uriSource;
        }

        public Uri UriSource { get; set; }

        public override string ToString()
        {
            return this.UriSource != null ? this.UriSource.OriginalString : string.Empty;
        }
    }
}
