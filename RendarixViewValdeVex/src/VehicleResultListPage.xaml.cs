using System;
using System.Windows;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Elnodor.LBS;
using Rendarix.View.Common;

namespace Rendarix.View.ValdeVex
{
    /// <summary>
    /// Bus lines found by name (VehicleSearchPage) or through a station (StationResultListPage);
    /// a tapped line opens its detail in PublicTransportDetailPage.
    /// </summary>
    public partial class VehicleResultListPage : PhoneApplicationPage
    {
        /// <summary>
        /// The search that found the lines, handed over in NavigationParameter.VehicleResultDetail;
        /// it also fetches further pages.
        /// </summary>
        private VehicleSearchViewModel m_viewModel;

        // 构造函数
        public VehicleResultListPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// This balances the Increment in OnMoreInfoButtonClick.
        /// </summary>
        private void OnLoadingDataCompleted()
        {
            base.Dispatcher.BeginInvoke(() =>
            {
                GlobalProgressIndicator.Decrement();
            });
        }

        private void OnLoadingDataFailed(object sender, RequestExceptionEventArgs e)
        {
            base.Dispatcher.BeginInvoke(() =>
            {
                GlobalProgressIndicator.Decrement();

                if (e.Message != RequestExceptionMessage.Canceled)
                {
                    RequestFailureMessageBar.ShowMessage(e.Message);
                }
            });
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            if (Elnodor.WindowsPhone.GlobalPhoneResource.IsTombBack)
            {
                base.NavigationService.Navigate(new Uri(@"/MainPage.xaml", UriKind.Relative));

                return;
            }

            Elnodor.WindowsPhone.PageOrientationManager.SyncOrientation(this,
                () =>
                {
                    Microsoft.Phone.Shell.SystemTray.IsVisible = true;
                    RequestFailureMessageBar.Width = 480;
                },
                () =>
                {
                    Microsoft.Phone.Shell.SystemTray.IsVisible = false;
                    RequestFailureMessageBar.Width = 800;
                });

            // The results are taken on a New or Refresh navigation; a Back return keeps them.
            if (e.IsNavigationInitiator)
            {
                switch (e.NavigationMode)
                {
                    case NavigationMode.New:
                    case NavigationMode.Refresh:
                        Microsoft.Phone.Shell.SystemTray.ProgressIndicator = GlobalProgressIndicator.Current;
                        this.m_viewModel = NavigationParameter.VehicleResultDetail;
                        base.DataContext = m_viewModel;
                        SearchPivot.Title = NavigationParameter.VehicleResultHeader;
                        break;
                }
            }

            base.OnNavigatedTo(e);
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            if (Elnodor.WindowsPhone.GlobalPhoneResource.IsTombBack)
            {
                Elnodor.WindowsPhone.GlobalPhoneResource.IsTombBack = false;

                return;
            }

            // Going back cancels a pending request for more lines.
            if (e.IsNavigationInitiator && e.NavigationMode == NavigationMode.Back)
            {
                m_viewModel.Abort();
            }

            base.OnNavigatedFrom(e);
        }

        /// <summary>
        /// The lines come with their stations and shape, so the detail page gets the line itself.
        /// </summary>
        private void OnResultListBoxItemClick(object sender, System.Windows.Input.GestureEventArgs e)
        {
            NavigationParameter.BusLineInfo = (sender as FrameworkElement).DataContext as BusLineInfo;

            NavigationServiceEx.NavigatedToPublicTransportDetailPage(base.NavigationService);
        }

        private void OnMoreInfoButtonClick(object sender, System.Windows.Input.GestureEventArgs e)
        {
            GlobalProgressIndicator.Increment();

            m_viewModel.ContinueRequest(this.OnLoadingDataCompleted, this.OnLoadingDataFailed);
        }
    }
}
