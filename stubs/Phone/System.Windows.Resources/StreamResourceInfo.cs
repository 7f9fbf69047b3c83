// Stand-in for Silverlight's StreamResourceInfo, for this project's phone host: a resource stream
// as Application.GetResourceStream hands it out.
using System;
using System.IO;

namespace System.Windows.Resources
{
    public class StreamResourceInfo
    {
        public StreamResourceInfo(Stream stream, string contentType)
        {
            this.Stream = stream;
            this.ContentType = contentType;
        }

        public Stream Stream { get; private set; }

        public string ContentType { get; private set; }
    }
}
