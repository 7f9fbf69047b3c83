/*
 * Reads the Version and ProductID attributes of the first App element in the application manifest,
 * opening the file through TitleContainer anew on every call.
 */
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Xna.Framework;

namespace Elnodor.WindowsPhone
{
    /// <summary>
    /// 读取程序清单（安装目录中的 WMAppManifest.xml）中 App 元素的版本与产品 ID。
    /// </summary>
    public static class WMAppMainifestReader
    {
        private const string MANIFEST_FILENAME = "WMAppManifest.xml";

        public static string GetVersion()
        {
            return GetAppAttribute("Version");
        }

        public static string GetProductID()
        {
            return GetAppAttribute("ProductID");
        }

        private static string GetAppAttribute(string name)
        {
            using (Stream stream = TitleContainer.OpenStream(MANIFEST_FILENAME))
            {
                // First throws when no App element exists, and a missing attribute makes Attribute
                // return null, so reading Value throws.
                return XDocument.Load(stream).Descendants("App").First().Attribute(name).Value;
            }
        }
    }
}
