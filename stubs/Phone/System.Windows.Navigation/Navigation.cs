// Stand-in for Silverlight's System.Windows.Navigation, for this project's phone host: the
// navigation service a page gets from its frame, the event arguments, journal entries and the
// query string of the page's URI.
using System;
using System.Collections.Generic;
using System.ComponentModel;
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
        public NavigationEventArgs(object content, Uri uri, NavigationMode mode, bool isNavigationInitiator)
        {
            this.Content = content;
            this.Uri = uri;
            this.NavigationMode = mode;
            this.IsNavigationInitiator = isNavigationInitiator;
        }

        public object Content { get; private set; }

        public Uri Uri { get; private set; }

        public NavigationMode NavigationMode { get; private set; }

        /// <summary>
        /// False when the navigation comes from outside the app (its start, or a return to it).
        /// </summary>
        public bool IsNavigationInitiator { get; private set; }
    }

    public class NavigatingCancelEventArgs : CancelEventArgs
    {
        public NavigatingCancelEventArgs(Uri uri, NavigationMode mode, bool isNavigationInitiator)
        {
            this.Uri = uri;
            this.NavigationMode = mode;
            this.IsNavigationInitiator = isNavigationInitiator;
        }

        public Uri Uri { get; private set; }

        public NavigationMode NavigationMode { get; private set; }

        public bool IsNavigationInitiator { get; private set; }

        public bool IsCancelable
        {
            get { return true; }
        }
    }

    public class NavigationFailedEventArgs : EventArgs
    {
        public NavigationFailedEventArgs(Uri uri, Exception exception)
        {
            this.Uri = uri;
            this.Exception = exception;
        }

        public Uri Uri { get; private set; }

        public Exception Exception { get; private set; }

        public bool Handled { get; set; }
    }

    public delegate void NavigatedEventHandler(object sender, NavigationEventArgs e);

    public delegate void NavigatingCancelEventHandler(object sender, NavigatingCancelEventArgs e);

    public delegate void NavigationFailedEventHandler(object sender, NavigationFailedEventArgs e);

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
    /// The query string of the URI a page was navigated to.
    /// </summary>
    public sealed class NavigationContext
    {
        internal NavigationContext(Uri uri)
        {
            this.QueryString = new Dictionary<string, string>();
            string text = uri.OriginalString;
            int question = text.IndexOf('?');
            if (question < 0)
            {
                return;
            }
            foreach (string pair in text.Substring(question + 1).Split('&'))
            {
                int equals = pair.IndexOf('=');
                if (equals > 0)
                {
                    this.QueryString[Uri.UnescapeDataString(pair.Substring(0, equals))] = Uri.UnescapeDataString(pair.Substring(equals + 1));
                }
            }
        }

        public IDictionary<string, string> QueryString { get; private set; }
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

        public bool CanGoForward
        {
            get { return m_frame.CanGoForward; }
        }

        public Uri CurrentSource
        {
            get { return m_frame.CurrentSource; }
        }

        public Uri Source
        {
            get { return m_frame.Source; }
            set { m_frame.Navigate(value); }
        }

        public IEnumerable<JournalEntry> BackStack
        {
            get { return m_frame.BackStack; }
        }

        public bool Navigate(Uri source)
        {
            return m_frame.Navigate(source);
        }

        public void GoBack()
        {
            m_frame.GoBack();
        }

        public void GoForward()
        {
            m_frame.GoForward();
        }

        public JournalEntry RemoveBackEntry()
        {
            return m_frame.RemoveBackEntry();
        }

        public void StopLoading()
        {
        }

        public event NavigatedEventHandler Navigated
        {
            add { m_frame.Navigated += value; }
            remove { m_frame.Navigated -= value; }
        }

        public event NavigatingCancelEventHandler Navigating
        {
            add { m_frame.Navigating += value; }
            remove { m_frame.Navigating -= value; }
        }

        public event NavigationFailedEventHandler NavigationFailed
        {
            add { m_frame.NavigationFailed += value; }
            remove { m_frame.NavigationFailed -= value; }
        }
    }
}
