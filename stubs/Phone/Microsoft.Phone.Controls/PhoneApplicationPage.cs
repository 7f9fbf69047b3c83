// Stand-in for the phone SDK's PhoneApplicationPage and PhoneApplicationFrame, for this project's
// phone host: pages with their application bar, orientation and back key; the frame that
// navigates them (System.Windows.Controls.Frame) and takes the host's back key and orientation
// changes.
using System;
using System.Collections.Generic;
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
        private readonly Dictionary<string, object> m_state = new Dictionary<string, object>();

        public PhoneApplicationPage()
        {
            this.Orientation = PageOrientation.PortraitUp;
            this.SupportedOrientations = SupportedPageOrientation.Portrait;
        }

        public IApplicationBar ApplicationBar { get; set; }

        public PageOrientation Orientation { get; set; }

        public SupportedPageOrientation SupportedOrientations { get; set; }

        public IDictionary<string, object> State
        {
            get { return m_state; }
        }

        public event EventHandler<CancelEventArgs> BackKeyPress;

        public event EventHandler<OrientationChangedEventArgs> OrientationChanged;

        protected virtual void OnBackKeyPress(CancelEventArgs e)
        {
            if (BackKeyPress != null)
            {
                BackKeyPress(this, e);
            }
        }

        protected virtual void OnOrientationChanged(OrientationChangedEventArgs e)
        {
            if (OrientationChanged != null)
            {
                OrientationChanged(this, e);
            }
        }

        internal void InvokeBackKeyPress(CancelEventArgs e)
        {
            OnBackKeyPress(e);
        }

        internal void InvokeOrientationChanged(PageOrientation orientation)
        {
            this.Orientation = orientation;
            OnOrientationChanged(new OrientationChangedEventArgs(orientation));
        }
    }

    public class PhoneApplicationFrame : Frame
    {
        public PhoneApplicationFrame()
        {
            this.Orientation = PageOrientation.PortraitUp;
        }

        public PageOrientation Orientation { get; private set; }

        public event EventHandler<OrientationChangedEventArgs> OrientationChanged;

        public event EventHandler<CancelEventArgs> BackKeyPress;

        /// <summary>
        /// Host: the phone's back key. The page may cancel it; else the frame goes back. False
        /// when there is nothing to go back to (the phone would close the app).
        /// </summary>
        public bool PerformBackKey()
        {
            var args = new CancelEventArgs();
            if (BackKeyPress != null)
            {
                BackKeyPress(this, args);
            }
            var page = this.Content as PhoneApplicationPage;
            if (page != null && !args.Cancel)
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

        /// <summary>
        /// Host: the phone turned; the current page follows when it supports that orientation.
        /// </summary>
        public void PerformOrientationChange(PageOrientation orientation)
        {
            var page = this.Content as PhoneApplicationPage;
            bool landscape = (orientation & PageOrientation.Landscape) == PageOrientation.Landscape;
            if (page != null && (page.SupportedOrientations & (landscape ? SupportedPageOrientation.Landscape : SupportedPageOrientation.Portrait)) == 0)
            {
                return;
            }
            this.Orientation = orientation;
            if (OrientationChanged != null)
            {
                OrientationChanged(this, new OrientationChangedEventArgs(orientation));
            }
            if (page != null)
            {
                page.InvokeOrientationChanged(orientation);
            }
        }
    }
}
