// Stand-in for the phone SDK's SystemTray, ProgressIndicator and PhoneApplicationService, for this
// project's phone host: the tray's state per page (the static properties act on the frame's
// current page), the progress indicator's values, and the application service's lifetime events,
// raised when the host starts and stops the application's lifetime objects.
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Microsoft.Phone.Shell
{
    public class ProgressIndicator : DependencyObject
    {
        public ProgressIndicator()
        {
            this.IsVisible = true;
        }

        public bool IsVisible { get; set; }

        public bool IsIndeterminate { get; set; }

        public string Text { get; set; }

        public double Value { get; set; }
    }

    public static class SystemTray
    {
        public static readonly DependencyProperty IsVisibleProperty = DependencyProperty.RegisterAttached("IsVisible", typeof(bool), typeof(SystemTray), new PropertyMetadata(true));

        public static readonly DependencyProperty OpacityProperty = DependencyProperty.RegisterAttached("Opacity", typeof(double), typeof(SystemTray), new PropertyMetadata(1.0));

        public static readonly DependencyProperty ProgressIndicatorProperty = DependencyProperty.RegisterAttached("ProgressIndicator", typeof(ProgressIndicator), typeof(SystemTray), new PropertyMetadata(null));

        private static readonly DependencyObject s_noPage = new DependencyObject();

        /// <summary>
        /// The frame's current page, or a holder used before any page is shown.
        /// </summary>
        private static DependencyObject CurrentPage
        {
            get
            {
                var frame = Application.Current != null ? Application.Current.RootVisual as ContentControl : null;
                return frame != null && frame.Content is DependencyObject ? (DependencyObject)frame.Content : s_noPage;
            }
        }

        public static bool IsVisible
        {
            get { return (bool)CurrentPage.GetValue(IsVisibleProperty); }
            set { SetIsVisible(CurrentPage, value); }
        }

        public static double Opacity
        {
            get { return (double)CurrentPage.GetValue(OpacityProperty); }
            set { CurrentPage.SetValue(OpacityProperty, value); }
        }

        public static ProgressIndicator ProgressIndicator
        {
            get { return (ProgressIndicator)CurrentPage.GetValue(ProgressIndicatorProperty); }
            set { CurrentPage.SetValue(ProgressIndicatorProperty, value); }
        }

        public static void SetIsVisible(DependencyObject element, bool isVisible)
        {
            element.SetValue(IsVisibleProperty, isVisible);
        }
    }

    public sealed class ActivatedEventArgs : EventArgs
    {
        public bool IsApplicationInstancePreserved { get; internal set; }
    }

    public sealed class ClosingEventArgs : EventArgs
    {
    }

    /// <summary>
    /// The application's lifetime service: Closing when the host ends the app.
    /// </summary>
    public class PhoneApplicationService : IApplicationService, IApplicationLifetimeAware
    {
        public PhoneApplicationService()
        {
            Current = this;
        }

        public static PhoneApplicationService Current { get; private set; }

        public event EventHandler<ActivatedEventArgs> Activated;

        public event EventHandler<ClosingEventArgs> Closing;

        public void StartService(ApplicationServiceContext context)
        {
        }

        public void StopService()
        {
        }

        public void Starting()
        {
        }

        public void Started()
        {
        }

        public void Exiting()
        {
            if (Closing != null)
            {
                Closing(this, new ClosingEventArgs());
            }
        }

        public void Exited()
        {
        }
    }
}
