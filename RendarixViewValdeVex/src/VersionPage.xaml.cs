/*
 * About page that shows version information from VersionPageViewModel and opens external tasks
 * from its buttons and links. Each link handler starts a WebBrowserTask on an absolute URI, and
 * the recommend handler starts an SMS compose task. On navigation it redirects to the main page
 * when GlobalPhoneResource.IsTombBack is set. Otherwise it syncs orientation and, for navigations
 * this app started, creates a fresh view model as the DataContext.
 */
using System;
using Microsoft.Phone.Controls;
using System.Windows.Controls;
using Microsoft.Phone.Shell;
using Elnodor.WindowsPhone;
using Microsoft.Phone.Tasks;

namespace Rendarix.View.ValdeVex
{
    public partial class VersionPage : PhoneApplicationPage
    {
        private VersionPageViewModel m_viewModel;

        public VersionPage()
        {
            InitializeComponent();
        }

        private void OnCommendToFriend(object sender, System.EventArgs e)
        {
            string prouctID = WMAppMainifestReader.GetProductID();
            SmsComposeTask sms = new SmsComposeTask();
            // The product ID from the app manifest is appended directly after the share text, with
            // no separator.
            string message = m_viewModel.SendToFriendInfo + prouctID;
            sms.Body = message;
            // No recipient is set, so the user picks one in the compose screen.
            sms.To = null;
            sms.Show();
           
        }

        private void OnWebLinkClick(object sender, System.Windows.RoutedEventArgs e)
        {
            WebBrowserTask webBrowserTask = new WebBrowserTask();
            // The Uri constructor throws UriFormatException if the view model's link is not an
            // absolute URI.
            webBrowserTask.Uri = new Uri(m_viewModel.UUWbLink, UriKind.Absolute);
            webBrowserTask.Show();
        }

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            if (GlobalPhoneResource.IsTombBack)
            {
                NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
                return;
            }

            // Passes one callback that shows the system tray and one that hides it, and
            // PageOrientationManager decides which one runs.
            PageOrientationManager.SyncOrientation(this, 
                () => {
                    SystemTray.IsVisible = true;
                }, 
                () => {
                    SystemTray.IsVisible = false;
                });

            // When the page is returned to from another app, such as after a browser or SMS task,
            // IsNavigationInitiator is false and the existing view model is kept.
            if (e.IsNavigationInitiator)
            {
                m_viewModel = new VersionPageViewModel();

                DataContext = m_viewModel;
            }
            
            base.OnNavigatedTo(e);
        }

        protected override void OnNavigatedFrom(System.Windows.Navigation.NavigationEventArgs e)
        {
            if (GlobalPhoneResource.IsTombBack)
            {
                // Leaving after the redirect in OnNavigatedTo clears the flag so it does not stay
                // set for the next page, and the base call is skipped.
                GlobalPhoneResource.IsTombBack = false;
                return;
            }
            
            base.OnNavigatedFrom(e);
        }

        private void OnPrivacyLinkClick(object sender, System.Windows.RoutedEventArgs e)
        {
            WebBrowserTask webBrowserTask = new WebBrowserTask();
            webBrowserTask.Uri = new Uri(m_viewModel.PrivacyLink, UriKind.Absolute);
            webBrowserTask.Show();
        }

        private void OnServiceLinkClick(object sender, System.Windows.RoutedEventArgs e)
        {
            WebBrowserTask webBrowserTask = new WebBrowserTask();
            webBrowserTask.Uri = new Uri(m_viewModel.ServiceLink, UriKind.Absolute);
            webBrowserTask.Show();
        }

        private void OnServiceAegisLinkClick(object sender, System.Windows.RoutedEventArgs e)
        {
            WebBrowserTask webBrowserTask = new WebBrowserTask();
            webBrowserTask.Uri = new Uri(m_viewModel.ServiceAegisLink, UriKind.Absolute);
            webBrowserTask.Show();
        }

        private void OnLoveAppLinkClick(object sender, System.Windows.RoutedEventArgs e)
        {
            WebBrowserTask webBrowserTask = new WebBrowserTask();
            webBrowserTask.Uri = new Uri("http://d.xapcn.com/1c0hZ2", UriKind.Absolute);
            webBrowserTask.Show();
        }

        private void OnUUNaviAppLinkClick(object sender, System.Windows.RoutedEventArgs e)
        {
            WebBrowserTask webBrowserTask = new WebBrowserTask();
            webBrowserTask.Uri = new Uri("http://windowsphone.com/s?appid=00000000-0000-0000-0000-000000000000", UriKind.Absolute);
            webBrowserTask.Show();
        }
    }
}
