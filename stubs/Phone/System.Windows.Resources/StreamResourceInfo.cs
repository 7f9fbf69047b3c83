// Stand-in for Silverlight's System.Windows.Resources.StreamResourceInfo, for this project's phone
// host: a resource stream found by Application.GetResourceStream.
using System.IO;

namespace System.Windows.Resources
{
    public class StreamResourceInfo
    {
        public Stream Stream { get; private set; }

        public StreamResourceInfo(Stream stream)
        {
            Stream = stream;
        }
    }
}
