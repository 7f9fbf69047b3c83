/*
 * Lets the user type a place name, searches for it in the selected city, and opens the results
 * list when the search finishes. Pressing Enter in the text box or tapping its icon starts the
 * search through the view model. The search passes the map's longitude and latitude when GPS is on
 * and zeros otherwise, and raises a global progress counter that the completion and failure
 * callbacks lower again. The view model is built on a fresh forward navigation. When the page is
 * left forward, its query and result are copied into NavigationParameter for the next page;
 * leaving backward aborts the search. Two corner buttons, hidden once a search starts, count a tap
 * sequence that leads to a hidden page.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Elnodor.LBS;
using Elnodor.WindowsPhone;
using System.Windows.Navigation;
using Microsoft.Phone.Shell;
using Rendarix.View.Common;
namespace Rendarix.View.ValdeVex
{
    public partial class NameSearchPage : PhoneApplicationPage
    {
        /// <summary>
        /// Created in OnNavigatedTo on New or Forward navigation; the event handlers below assume
        /// it already exists.
        /// </summary>
        NameSearchPageViewModel m_viewModel;
        /// <summary>
        /// Shared map panel, fetched again on every navigation to this page; its GPS state and
        /// location feed the search.
        /// </summary>
        private MapPanel m_mapPanel;

        /// <summary>
        /// Steps of the left/right tap sequence; only the order of the values matters, as the two
        /// BackDoor handlers show.
        /// </summary>
        enum Metronome
        {
            One = 0, Two, Three, Four, Five, Six, Seven
        }

        Metronome m_current = Metronome.One;

        public NameSearchPage()
        {
            InitializeComponent();
        }

        private void OnCitySearchButtonClick(object sender, RoutedEventArgs e)
        {
            NavigationServiceEx.NavigatedToCitySelectionPage(NavigationService);
        }

        private void OnHintTextTap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            SearchInfoTextBox.Focus();
        }

        private void OnSearchInfoTextBoxLoaded(object sender, RoutedEventArgs e)
        {
            SearchInfoTextBox.Focus();
        }

        private void OnSearchInfoTextBoxKeyUp(object sender, KeyEventArgs e)
        {
            // Only Enter starts a search; empty text is ignored, so no request is sent and the
            // progress counter is not raised.
            if (e.Key == Key.Enter)
            {
                if (string.IsNullOrEmpty(SearchInfoTextBox.Text))
                {
                    return;
                }
                Focus();                

                // Once a search has started, the tap-sequence buttons stay hidden.
                BackDoorLeftButton.Visibility = System.Windows.Visibility.Collapsed;
                BackDoorRightButton.Visibility = System.Windows.Visibility.Collapsed;

                // Without GPS the request carries 0, 0 and false, so the view model gets no
                // position; with GPS the map's current longitude and latitude are passed with
                // true.
                if (!m_mapPanel.GPSComponent.GPSEnabled)
                {
                    m_viewModel.BeginSearchNameResult(NavigationParameter.SearchCityInfo.Code, 
                        SearchInfoTextBox.Text, 0, 0, false, 
                        OnLoadingDataCompleted,
                        OnLoadingDataFailed);
                }
                else
                {
                    ICuspLocation loc = m_mapPanel.GetICuspLocation();
                    m_viewModel.BeginSearchNameResult(NavigationParameter.SearchCityInfo.Code,
                        SearchInfoTextBox.Text, loc.LongValue, loc.LatValue, true, 
                            OnLoadingDataCompleted, OnLoadingDataFailed);
                }

                // Raised once per request; OnLoadingDataCompleted or OnLoadingDataFailed lowers it
                // again, so every request must end in exactly one of them.
                Rendarix.View.Common.GlobalProgressIndicator.Increment();
                Focus();
            }
        }

        private void OnSearchInfoTextBoxChanged(object sender, TextChangedEventArgs e)
        {
            // The hint shows only while the box is empty, and focus ends on the text box in both
            // branches.
            if (string.IsNullOrEmpty((sender as PhoneTextBox).Text))
            {
                HintTextBlock.Visibility = System.Windows.Visibility.Visible;
                Focus();
            }
            else
            {
                HintTextBlock.Visibility = System.Windows.Visibility.Collapsed;
            }

            SearchInfoTextBox.Focus();
            // The history list is refreshed on every change, including when the text becomes
            // empty.
            m_viewModel.UpdateHistoryList(SearchInfoTextBox.Text);
        }


        private void OnInputNotesItemClick(object sender, EventArgs e)
        {         
            // Puts the tapped suggestion's text into the view model's query, then places the caret
            // at the current text length of the box.
            m_viewModel.NameSearchCode = (sender as TextBlock).Text;
            SearchInfoTextBox.SelectionStart = SearchInfoTextBox.Text.Length;
            SearchInfoTextBox.Focus();
            BackDoorLeftButton.Visibility = System.Windows.Visibility.Collapsed;
            BackDoorRightButton.Visibility = System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// Runs the same search as the Enter path in OnSearchInfoTextBoxKeyUp, so changes must be
        /// made in both places; an empty box only receives focus.
        /// </summary>
        private void OnSearchInfoTextBoxIconClick(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(SearchInfoTextBox.Text))
            {
                SearchInfoTextBox.Focus();
                return;
            }

            Focus();
            if (!m_mapPanel.GPSComponent.GPSEnabled)
            {
                m_viewModel.BeginSearchNameResult(NavigationParameter.SearchCityInfo.Code, SearchInfoTextBox.Text, 0, 0, false, 
                    OnLoadingDataCompleted, OnLoadingDataFailed);
            }
            else
            {
                ICuspLocation loc = m_mapPanel.GetICuspLocation();
                m_viewModel.BeginSearchNameResult(NavigationParameter.SearchCityInfo.Code, SearchInfoTextBox.Text, 
                    loc.LongValue, loc.LatValue, true, 
                    OnLoadingDataCompleted, OnLoadingDataFailed);
            }

            Rendarix.View.Common.GlobalProgressIndicator.Increment();
            Focus();
        }

        private void OnLoadingDataCompleted()
        {
            // Runs on the UI thread through the Dispatcher because the body touches the progress
            // indicator and page navigation.
            Dispatcher.BeginInvoke(() =>
            {
                Rendarix.View.Common.GlobalProgressIndicator.Decrement();
                GC.Collect();

                // On a New navigation, OnNavigatedFrom then stores the query and the result that
                // the results page uses.
                NavigationServiceEx.NavigatedToNameResultListPage(NavigationService);
            });
        }

        private void OnLoadingDataFailed(object sender, RequestExceptionEventArgs e)
        {
            Dispatcher.BeginInvoke(() =>
            {
                Rendarix.View.Common.GlobalProgressIndicator.Decrement();
                // Cancelled requests show no message; any other failure message appears in the
                // message bar.
                if (e.Message != RequestExceptionMessage.Canceled)
                {
                    RequestFailureMessageBar.ShowMessage(e.Message);
                }
                GC.Collect();
            });
        }

        private void OnPivotItemSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SearchInfoTextBox.Focus();
           
        }
       
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            // After tombstoning, the page sends the user to MainPage and skips all setup and the
            // base call; OnNavigatedFrom clears the flag afterwards.
            if (GlobalPhoneResource.IsTombBack)
            {
                NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
                return;
            }
            

            m_mapPanel = MapPanel.GetInstance();
            // Setup runs only when this app started the navigation. The city label is refreshed
            // each time, but the view model only on New or Forward, so a Back return keeps the
            // earlier view model.
            if (e.IsNavigationInitiator)
            {
                if (NavigationParameter.SearchCityInfo != null)
                {
                    CurrentCity.Text = NavigationParameter.SearchCityInfo.ToString();
                }
                switch (e.NavigationMode)
                {
                    case System.Windows.Navigation.NavigationMode.New:
                    case System.Windows.Navigation.NavigationMode.Forward:
                        SystemTray.ProgressIndicator = GlobalProgressIndicator.Current;

                        m_viewModel = new NameSearchPageViewModel(MapPanel.GetInstance().POIComponent,
                            MapPanel.GetInstance().InputProvider);
                        this.DataContext = m_viewModel;
                        // Fills the history list for whatever text is already in the box.
                        m_viewModel.UpdateHistoryList(SearchInfoTextBox.Text);
                        break;
                }
            }

            base.OnNavigatedTo(e);
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            // Pairs with the redirect in OnNavigatedTo: the flag is cleared here, and nothing is
            // saved or aborted.
            if (GlobalPhoneResource.IsTombBack)
            {
                GlobalPhoneResource.IsTombBack = false;
                return;
            }

            if (e.IsNavigationInitiator)
            {
                switch (e.NavigationMode)
                {
                    case NavigationMode.New:
                    case NavigationMode.Forward:
                        // 保存搜索结果数据
                        NavigationParameter.NameResultHeader = m_viewModel.NameSearchCode;
                        NavigationParameter.NameResultDetail = m_viewModel.POIResult;
                        break;
                    case System.Windows.Navigation.NavigationMode.Back:
                        m_viewModel.Abort(); // 返回时，中断搜索过程，回到原始状态
                        break;
                }
            }

            base.OnNavigatedFrom(e);
        }

        /// <summary>
        /// Left taps advance One→Two, Three→Four and Five→Six; a left tap in any other state
        /// restarts the sequence at One.
        /// </summary>
        private void OnBackDoorLeftButtonClick(object sender, System.Windows.Input.GestureEventArgs e)
        {
            switch (m_current)
            {
                case Metronome.One:
                    m_current = Metronome.Two;
                    break;
                case Metronome.Three:
                    m_current = Metronome.Four;
                    break;
                case Metronome.Five:
                    m_current = Metronome.Six;
                    break;
                default:
                    m_current = Metronome.One;
                    break;
            }
        }

        /// <summary>
        /// Right taps advance Two→Three and Four→Five, and Six resets to One and opens the hidden
        /// page. Example: Left, Right, Left, Right, Left, Right reaches it, while Left, Left ends
        /// at One because the second left tap hits the default case.
        /// </summary>
        private void OnBackDoorRightButtonClick(object sender, System.Windows.Input.GestureEventArgs e)
        {
            switch (m_current)
            {
                case Metronome.Two:
                    m_current = Metronome.Three;
                    break;
                case Metronome.Four:
                    m_current = Metronome.Five;
                    break;
                case Metronome.Six:
                    m_current = Metronome.One;
                    NavigationServiceEx.NavigatedToBackDoorPage(NavigationService);
                    break;
                default:
                    m_current = Metronome.One;
                    break;
            }
        }
    }
}
