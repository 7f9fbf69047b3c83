// Stand-in for Silverlight's System.Windows.Navigation, for this project's phone host: the
// navigation service a page gets from its frame, the event arguments and journal entries.
using System;
using System.Windows.Controls;

namespace System.Windows.Navigation
{
    public enum NavigationMode
    {
        New = 0,
        Back = 1,
        Forward = 2,
        Refresh = 3,
    }

    public class NavigationEventArgs : EventArgs
    {
        public NavigationEventArgs(NavigationMode mode, bool isNavigationInitiator)
        {
            this.NavigationMode = mode;
            this.IsNavigationInitiator = isNavigationInitiator;
        }

        public NavigationMode NavigationMode { get; private set; }

        /// <summary>
        /// False when the navigation comes from outside the app (its start, or a return to it).
        /// </summary>
        public bool IsNavigationInitiator { get; private set; }
    }

    public delegate void NavigatedEventHandler(object sender, NavigationEventArgs e);

    /// <summary>
    /// A page left behind on the back stack.
    /// </summary>
    public sealed class JournalEntry
    {
        internal JournalEntry(Uri source, Page page)
        {
            this.Source = source;
            this.Page = page;
        }

        public Uri Source { get; private set; }

        internal Page Page { get; private set; }
    }

    /// <summary>
    /// A page's way to its frame's navigation.
    /// </summary>
    public sealed class NavigationService
    {
        private readonly Frame m_frame;

        internal NavigationService(Frame frame)
        {
            m_frame = frame;
        }

        public bool CanGoBack
        {
            get { return m_frame.CanGoBack; }
        }

        public bool Navigate(Uri source)
        {
            return m_frame.Navigate(source);
        }

        public void GoBack()
        {
            m_frame.GoBack();
        }

        public JournalEntry RemoveBackEntry()
        {
            return m_frame.RemoveBackEntry();
        }
    }
}
