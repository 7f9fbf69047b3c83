// Stand-in for Silverlight's navigation Frame and Page, for this project's phone host: navigation
// by URI runs on the host loop's next turn, creates the page that the XAML under the URI names in
// its x:Class (a back navigation returns to the kept page), calls OnNavigatedFrom and
// OnNavigatedTo with the navigation mode, keeps the back stack, and raises the page's Loaded after
// OnNavigatedTo.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Markup;
using System.Windows.Navigation;

namespace System.Windows.Controls
{
    public class Page : UserControl
    {
        public NavigationService NavigationService { get; internal set; }

        public string Title { get; set; }

        protected virtual void OnNavigatedTo(NavigationEventArgs e)
        {
        }

        protected virtual void OnNavigatedFrom(NavigationEventArgs e)
        {
        }

        internal void InvokeNavigatedTo(NavigationEventArgs e)
        {
            OnNavigatedTo(e);
        }

        internal void InvokeNavigatedFrom(NavigationEventArgs e)
        {
            OnNavigatedFrom(e);
        }
    }

    public class Frame : ContentControl
    {
        private readonly NavigationService m_service;

        private readonly List<JournalEntry> m_backStack = new List<JournalEntry>();

        public Frame()
        {
            m_service = new NavigationService(this);
        }

        public Uri CurrentSource { get; private set; }

        public bool CanGoBack
        {
            get { return m_backStack.Count > 0; }
        }

        public event NavigatedEventHandler Navigated;

        /// <summary>
        /// Navigates to the page of the URI on the host loop's next turn.
        /// </summary>
        public bool Navigate(Uri source)
        {
            this.Dispatcher.BeginInvoke(() => NavigateNow(source, NavigationMode.New, null));
            return true;
        }

        /// <summary>
        /// Returns to the most recent page of the back stack on the host loop's next turn.
        /// </summary>
        public void GoBack()
        {
            if (!this.CanGoBack)
            {
                throw new InvalidOperationException("No entries in back stack");
            }
            this.Dispatcher.BeginInvoke(() =>
            {
                if (m_backStack.Count > 0)
                {
                    JournalEntry entry = m_backStack[m_backStack.Count - 1];
                    NavigateNow(entry.Source, NavigationMode.Back, entry);
                }
            });
        }

        /// <summary>
        /// Removes the most recent back stack entry.
        /// </summary>
        public JournalEntry RemoveBackEntry()
        {
            if (m_backStack.Count == 0)
            {
                return null;
            }
            JournalEntry entry = m_backStack[m_backStack.Count - 1];
            m_backStack.RemoveAt(m_backStack.Count - 1);
            return entry;
        }

        private void NavigateNow(Uri uri, NavigationMode mode, JournalEntry entry)
        {
            var oldPage = this.Content as Page;
            // The first navigation is the system starting the app, not the app itself.
            bool initiator = oldPage != null;
            Page page = entry != null ? entry.Page : CreatePage(uri);

            var args = new NavigationEventArgs(mode, initiator);
            if (oldPage != null)
            {
                oldPage.InvokeNavigatedFrom(args);
            }
            if (mode == NavigationMode.Back)
            {
                m_backStack.Remove(entry);
            }
            else if (oldPage != null)
            {
                m_backStack.Add(new JournalEntry(this.CurrentSource, oldPage));
            }

            SetContent(page, false);
            page.NavigationService = m_service;
            this.CurrentSource = uri;
            if (Navigated != null)
            {
                Navigated(this, args);
            }
            page.InvokeNavigatedTo(args);
            if (m_loaded)
            {
                this.Dispatcher.BeginInvoke(() =>
                {
                    if (this.Content == page && m_loaded)
                    {
                        RaiseLoaded(page);
                    }
                });
            }
        }

        /// <summary>
        /// The page class the XAML under the URI names (a URI without an assembly part is looked
        /// for as ";component" + path in any assembly).
        /// </summary>
        private static Page CreatePage(Uri uri)
        {
            string path = uri.OriginalString;
            int question = path.IndexOf('?');
            if (question >= 0)
            {
                path = path.Substring(0, question);
            }
            string resource = path;
            if (Application.GetResourceStream(new Uri(path, UriKind.Relative)) == null && !path.Contains(";component/"))
            {
                resource = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic)
                    .SelectMany(a => a.GetManifestResourceNames())
                    .FirstOrDefault(n => n.EndsWith(";component" + path, StringComparison.Ordinal)) ?? path;
            }
            string className = XamlReader.ClassOf(Application.ReadXaml(new Uri(resource, UriKind.Relative)));
            Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(className)).FirstOrDefault(t => t != null);
            if (type == null)
            {
                throw new InvalidOperationException("No page class " + className + " for " + uri);
            }
            return (Page)Activator.CreateInstance(type);
        }
    }
}
