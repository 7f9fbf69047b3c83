// Stand-in for Silverlight's Application and Deployment, for this project's phone host: the
// current application, its root visual, resources and lifetime objects; XAML loaded from manifest
// resources named by their pack URIs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Markup;
using System.Windows.Resources;
using System.Windows.Threading;

namespace System.Windows
{
    public class Application
    {
        private UIElement m_rootVisual;

        public Application()
        {
            this.Resources = new ResourceDictionary();
            this.Resources.MergedDictionaries.Add(ThemeResources.Dictionary);
            this.ApplicationLifetimeObjects = new List<object>();
            Current = this;
        }

        public static Application Current { get; private set; }

        /// <summary>
        /// Setting it loads the element tree (raises Loaded on the host loop's next turn).
        /// </summary>
        public UIElement RootVisual
        {
            get { return m_rootVisual; }
            set
            {
                m_rootVisual = value;
                if (value != null)
                {
                    Deployment.Current.Dispatcher.BeginInvoke(() => UIElement.RaiseLoaded(value));
                }
            }
        }

        public ResourceDictionary Resources { get; set; }

        /// <summary>
        /// The host starts these (IApplicationService, IApplicationLifetimeAware) as the phone does.
        /// </summary>
        public IList ApplicationLifetimeObjects { get; private set; }

        /// <summary>
        /// The manifest resource named exactly as the URI, in any loaded assembly; null if none.
        /// </summary>
        public static StreamResourceInfo GetResourceStream(Uri uriResource)
        {
            string name = uriResource.OriginalString;
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (assembly.IsDynamic)
                {
                    continue;
                }
                Stream stream = assembly.GetManifestResourceStream(name);
                if (stream != null)
                {
                    return new StreamResourceInfo(stream);
                }
            }
            return null;
        }

        /// <summary>
        /// Builds the XAML found under the URI onto the component (its root element).
        /// </summary>
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            XamlReader.LoadComponent(component, ReadXaml(resourceLocator));
        }

        internal static string ReadXaml(Uri resourceLocator)
        {
            StreamResourceInfo info = GetResourceStream(resourceLocator);
            if (info == null)
            {
                throw new XamlParseException("No XAML resource " + resourceLocator.OriginalString);
            }
            using (var reader = new StreamReader(info.Stream))
            {
                return reader.ReadToEnd();
            }
        }

        internal static object FindApplicationResource(object key)
        {
            if (Current != null && Current.Resources != null && Current.Resources.Contains(key))
            {
                return Current.Resources[key];
            }
            return ThemeResources.Dictionary.Contains(key) ? ThemeResources.Dictionary[key] : null;
        }
    }

    /// <summary>
    /// The running application's deployment: the dispatcher of the host's loop.
    /// </summary>
    public sealed class Deployment
    {
        private static readonly Deployment s_current = new Deployment();

        private readonly Dispatcher m_dispatcher = new Dispatcher();

        public static Deployment Current
        {
            get { return s_current; }
        }

        public Dispatcher Dispatcher
        {
            get { return m_dispatcher; }
        }
    }

    /// <summary>
    /// An application service the phone starts with the application.
    /// </summary>
    public interface IApplicationService
    {
        void StartService(ApplicationServiceContext context);

        void StopService();
    }

    /// <summary>
    /// An application lifetime object told of the application's start and exit.
    /// </summary>
    public interface IApplicationLifetimeAware
    {
        void Starting();

        void Started();

        void Exiting();

        void Exited();
    }

    public class ApplicationServiceContext
    {
    }
}
