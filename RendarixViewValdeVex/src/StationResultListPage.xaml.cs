/*
 * Code-behind for the page that lists bus stations found by a station search. On a new or
 * refreshed forward navigation it takes the header and an existing StationSearchViewModel from
 * NavigationParameter, binds that model as DataContext, and builds a
 * StationResultListPageViewModel for line lookups. Tapping a station disables the pivot, raises
 * the progress count and requests the lines serving that station. On success the page navigates to
 * the vehicle result list, and OnNavigatedFrom hands over the station name and lines through
 * NavigationParameter. The more-info button asks the station model to continue its request.
 * Pressing back while a line request runs aborts it instead of leaving the page.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Elnodor.LBS;
using Rendarix.View.Common;
using System.ComponentModel;

namespace Rendarix.View.ValdeVex
{
    public partial class StationResultListPage : PhoneApplicationPage
    {
        /// <summary>
        /// Station results received from the previous page and bound as DataContext;
        /// OnNavigatedFrom aborts them when the user goes back.
        /// </summary>
        private StationSearchViewModel m_viewModel;
        /// <summary>
        /// Recreated on every New or Refresh arrival; holds the chosen station name and the vehicle
        /// result of the line request.
        /// </summary>
        private StationResultListPageViewModel m_processModel;
        private String m_header;

        // 构造函数
        public StationResultListPage()
        {
            InitializeComponent();            
        }

        private void OnLoadingStationDataCompleted()
        {
            // Request callbacks go through Dispatcher.BeginInvoke so that the progress indicator
            // and controls are touched on the UI thread. This Decrement balances the Increment in
            // OnStationResultMoreInfoButtonClick.
            base.Dispatcher.BeginInvoke(() =>
            {
                GlobalProgressIndicator.Decrement();
            });
        }

        private void OnLoadingRouteDataCompleted()
        {
            base.Dispatcher.BeginInvoke(() =>
            {
                // Re-enables the pivot that OnResultListBoxItemClick disabled and balances its
                // Increment before moving to the vehicle list.
                SearchPivot.IsEnabled = true;

                GlobalProgressIndicator.Decrement();

                base.NavigationService.NavigatedToVehicleResultListPage();
            });
        }

        private void OnLoadingDataFailed(object sender, RequestExceptionEventArgs e)
        {
            base.Dispatcher.BeginInvoke(() =>
            {
                // Shared by both requests. Setting IsEnabled to true changes nothing when the
                // more-info request fails, because that request never disabled the pivot.
                SearchPivot.IsEnabled = true;

                GlobalProgressIndicator.Decrement();

                // Cancellations are not shown to the user; any other failure message goes to the
                // message bar.
                if (e.Message != RequestExceptionMessage.Canceled)
                {
                    RequestFailureMessageBar.ShowMessage(e.Message);
                }
            });
        }

        private void NavigateToComponentRegister()
        {

        }

        private void NavigateFromComponentUnregister()
        {

        }

        protected override void OnBackKeyPress(CancelEventArgs e)
        {
            // A disabled pivot means a line request from OnResultListBoxItemClick is still
            // running. Back then aborts that request and cancels the back navigation, so a second
            // press leaves the page.
            if (!SearchPivot.IsEnabled)
            {
                m_processModel.Abort();

                SearchPivot.IsEnabled = true;

                e.Cancel = true;
            }

            base.OnBackKeyPress(e);
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            // After tombstoning the page's fields are empty, so it redirects to the main page.
            // That navigation runs OnNavigatedFrom on this page, which clears IsTombBack.
            if (Elnodor.WindowsPhone.GlobalPhoneResource.IsTombBack)
            {
                base.NavigationService.Navigate(
                    new Uri(@"/MainPage.xaml", UriKind.Relative));

                return;
            }

            // SyncOrientation receives two layouts: one shows the system tray with a 480-wide
            // message bar, and the other hides the tray and widens the bar to 800.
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

            // Only navigations started inside the app set up state; returning by Back keeps the
            // fields from the earlier visit.
            if (e.IsNavigationInitiator)
            {
                switch (e.NavigationMode)
                {
                    case NavigationMode.New:
                    case NavigationMode.Refresh:
                        {
                            Microsoft.Phone.Shell.SystemTray.ProgressIndicator = Rendarix.View.Common.GlobalProgressIndicator.Current;

                            this.m_header = NavigationParameter.StationResultHeader;
                            this.m_viewModel = NavigationParameter.StationResultDetail;

                            base.DataContext = m_viewModel;

                            SearchPivot.Title = m_header;

                            // The line requester uses the bus component of the shared MapPanel
                            // instance.
                            this.m_processModel = new StationResultListPageViewModel(MapPanel.GetInstance().BusComponentEx);

                            break;
                        }
                }

                this.NavigateToComponentRegister();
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

            if (e.IsNavigationInitiator)
            {
                switch (e.NavigationMode)
                {
                    case NavigationMode.New:
                    case NavigationMode.Refresh:
                        {
                            // A forward navigation from here is the move to the vehicle list after
                            // a line request, so the station name and result are published for
                            // that page.
                            NavigationParameter.VehicleResultHeader = this.m_processModel.StationName;
                            NavigationParameter.VehicleResultDetail = this.m_processModel.VehicleResult;

                            break;
                        }

                    case NavigationMode.Back:
                        {
                            // Leaving by Back abandons both the station request and any line
                            // request.
                            m_viewModel.Abort();
                            this.m_processModel.Abort();

                            break;
                        }
                }

                this.NavigateFromComponentUnregister();
            }

            base.OnNavigatedFrom(e);
        }

        private void OnResultListBoxItemClick(object sender, System.Windows.Input.GestureEventArgs e)
        {
            // Disabling the pivot blocks further taps and tells OnBackKeyPress that a request is
            // running.
            SearchPivot.IsEnabled = false;

            Rendarix.View.Common.GlobalProgressIndicator.Increment();

            // The tapped TextBlock's DataContext is the station item from the bound list.
            BusLineInfo.Station s = (sender as TextBlock).DataContext as BusLineInfo.Station;

            // Stored before the request so that OnNavigatedFrom can publish it as the vehicle list
            // header.
            this.m_processModel.StationName = s.Name;

            // The city code comes from NavigationParameter.BusCityInfo.
            this.m_processModel.BeginRequestLines(NavigationParameter.BusCityInfo.Code, s.Name,
                        this.OnLoadingRouteDataCompleted,
                        this.OnLoadingDataFailed);
        }

        private void OnStationResultMoreInfoButtonClick(object sender, System.Windows.Input.GestureEventArgs e)
        {
            // The pivot stays enabled during this request, so OnBackKeyPress does not intercept
            // back while it runs.
            Rendarix.View.Common.GlobalProgressIndicator.Increment();

            m_viewModel.ContinueRequest(this.OnLoadingStationDataCompleted,
                this.OnLoadingDataFailed);
        }        
    }
}
