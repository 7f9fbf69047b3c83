// Stand-in for Silverlight's System.Windows.Application, for this project's phone host: resources
// are embedded into the app's assemblies with the pack URI the code asks for as their manifest name
// ("/Elnodor.LBS.Search;component/ResourceFiles/city_code.gz"), so GetResourceStream finds the
// manifest resource named exactly uri.OriginalString in any loaded assembly.
using System.Reflection;
using System.Windows.Resources;

namespace System.Windows
{
    public class Application
    {
        /// <summary>The embedded resource at the given pack URI, or null when no assembly holds it.</summary>
        public static StreamResourceInfo GetResourceStream(Uri uriResource)
        {
            string name = uriResource.OriginalString;
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (assembly.IsDynamic)
                {
                    continue;
                }
                var stream = assembly.GetManifestResourceStream(name);
                if (stream != null)
                {
                    return new StreamResourceInfo(stream, null);
                }
            }
            return null;
        }
    }
}
