// Stand-in for the phone SDK's PhoneApplicationPage and PhoneApplicationFrame, for this project's
// phone host: pages with their application bar, orientation and back key; the frame that
// navigates them (System.Windows.Controls.Frame) and takes the host's back key.
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Shell;

namespace Microsoft.Phone.Controls
{
    public enum SupportedPageOrientation
    {
        Portrait = 1,
        Landscape = 2,
        PortraitOrLandscape = 3,
    }

    public class OrientationChangedEventArgs : EventArgs
    {
        public OrientationChangedEventArgs(PageOrientation orientation)
        {
            this.Orientation = orientation;
        }

        public PageOrientation Orientation { get; private set; }
    }

    public class PhoneApplicationPage : Page
    {
        public PhoneApplicationPage()
        {
            this.Orientation = PageOrientation.PortraitUp;
            this.SupportedOrientations = SupportedPageOrientation.Portrait;
        }

        public IApplicationBar ApplicationBar { get; set; }

        public PageOrientation Orientation { get; set; }

        public SupportedPageOrientation SupportedOrientations { get; set; }

        public event EventHandler<OrientationChangedEventArgs> OrientationChanged;

        protected virtual void OnBackKeyPress(CancelEventArgs e)
        {
        }

        internal void InvokeBackKeyPress(CancelEventArgs e)
        {
            OnBackKeyPress(e);
        }
    }

    public class PhoneApplicationFrame : Frame
    {
        /// <summary>
        /// Host: the phone's back key. The page may cancel it; else the frame goes back. False
        /// when there is nothing to go back to (the phone would close the app).
        /// </summary>
        public bool PerformBackKey()
        {
            var args = new CancelEventArgs();
            var page = this.Content as PhoneApplicationPage;
            if (page != null)
            {
                page.InvokeBackKeyPress(args);
            }
            if (args.Cancel)
            {
                return true;
            }
            if (!this.CanGoBack)
            {
                return false;
            }
            GoBack();
            return true;
        }
    }
}
