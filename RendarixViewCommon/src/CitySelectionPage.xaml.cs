namespace Rendarix.View.Common
{
    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Navigation;
    using Microsoft.Phone.Controls;
    using Elnodor.LBS;
    using Elnodor.WindowsPhone;
    using GestureEventArgs = System.Windows.Input.GestureEventArgs;

    /// <summary>
    /// Page for choosing the search city, from the province list, a province's cities or the names
    /// that match the typed text. Every path ends in m_viewModel.NavigationBack with the chosen
    /// item's CityInfo.
    /// </summary>
    public partial class CitySelectionPage : PhoneApplicationPage
    {
        private CitySelectionPageViewModelBase m_viewModel;

        public CitySelectionPage()
        {
            this.InitializeComponent();
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            // After a tombstone resume the page sends the user to the main page, as its
            // neighbours do; OnNavigatedFrom clears the flag.
            if (GlobalPhoneResource.IsTombBack)
            {
                this.NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
                return;
            }

            // The model comes from the creator NavigationServiceEx set for this navigation.
            if (e.IsNavigationInitiator)
            {
                m_viewModel = CitySelectionPageViewModelBase.Create();
                DataContext = m_viewModel;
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

        /// <summary>
        /// Back first closes a province's city list, then leaves the page.
        /// </summary>
        protected override void OnBackKeyPress(CancelEventArgs e)
        {
            if (CitysListBox.Visibility == Visibility.Visible)
            {
                CitysListBox.Visibility = Visibility.Collapsed;
                e.Cancel = true;
            }
            base.OnBackKeyPress(e);
        }

        /// <summary>
        /// A city-level entry (such as a municipality) is chosen at once; a province opens the
        /// list of its cities.
        /// </summary>
        private void OnAdminAreaItemClick(object sender, GestureEventArgs e)
        {
            ProvienceItem item = (ProvienceItem)(sender as FrameworkElement).DataContext;
            if (item.AdminItemType == AdminItemType.City)
            {
                m_viewModel.NavigationBack(this.NavigationService, new CityInfo(item));
            }
            else
            {
                CitysListBox.ItemsSource = item.Cities;
                CitysListBox.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// A city, or a typed match, goes back with its CityInfo (its province or city as the
        /// full name).
        /// </summary>
        private void OnCityItemClick(object sender, GestureEventArgs e)
        {
            AdminItem item = (AdminItem)(sender as FrameworkElement).DataContext;
            m_viewModel.NavigationBack(this.NavigationService, new CityInfo(item));
        }

        private void OnHintTextTap(object sender, GestureEventArgs e)
        {
            this.SearchInfoTextBox.Focus();
        }

        /// <summary>
        /// The hint shows over empty text; the match list over the lists while there is text.
        /// </summary>
        private void OnSearchInfoTextBoxChanged(object sender, TextChangedEventArgs e)
        {
            bool empty = String.IsNullOrEmpty(this.SearchInfoTextBox.Text);
            HintTextBlock.Visibility = empty ? Visibility.Visible : Visibility.Collapsed;
            MatchListBox.Visibility = empty ? Visibility.Collapsed : Visibility.Visible;
            m_viewModel.UpdateHistoryList(this.SearchInfoTextBox.Text);
        }
    }
}
