/*
 * Arriving at the page either redirects after a tombstone resume or, on a fresh visit, builds the
 * model and empties the back stack; the button then hands the model's UpdateUrl to the phone
 * browser.
 */
using System;
using System.Windows;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Tasks;
using Elnodor.WindowsPhone;

namespace Rendarix.View.Common
{
    /// <summary>
    /// 版本升级页面：新版本的标题和说明（UpdatePageViewModelBase.Create 给出），按钮打开升级地址。
    /// 强制升级时应用不能再用，所以页面清空后退栈，后退即退出应用。
    /// </summary>
    public partial class UpdatePage : PhoneApplicationPage
    {
        private UpdatePageViewModelBase m_viewModel;

        public UpdatePage()
        {
            InitializeComponent();
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            // App sets this flag on a resume without a preserved instance; leaving after the
            // redirect clears it in OnNavigatedFrom, which then skips the base call.
            if (GlobalPhoneResource.IsTombBack)
            {
                NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
                return;
            }

            // Only a New navigation creates the model and clears history, so returning to the page
            // keeps the model it already has.
            if (e.NavigationMode == NavigationMode.New)
            {
                m_viewModel = UpdatePageViewModelBase.Create();
                DataContext = m_viewModel;
                GlobalSilverlightResource.ClearBackStack(NavigationService);
            }
            base.OnNavigatedTo(e);
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            if (GlobalPhoneResource.IsTombBack)
            {
                GlobalPhoneResource.IsTombBack = false;
                return;
            }
            base.OnNavigatedFrom(e);
        }

        private void OnCommandButtonClick(object sender, RoutedEventArgs e)
        {
            WebBrowserTask webBrowserTask = new WebBrowserTask();
            // UpdateUrl must be a non-null absolute URI, or the Uri constructor throws.
            webBrowserTask.Uri = new Uri(m_viewModel.UpdateUrl, UriKind.Absolute);
            webBrowserTask.Show();
        }
    }
}
