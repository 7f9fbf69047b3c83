/*
 * Code-behind for a page that lists POI classes and starts a class search around a stored
 * coordinate. Tapping a top-level button collapses the children of the group that was open before.
 * Tapping a leaf item highlights it and records its code in NavigationParameter. It then asks the
 * view model for a search, and on success opens the class result list page. OnNavigatedTo creates
 * the view model on New or Refresh navigation. OnNavigatedFrom passes the search results forward,
 * or aborts the search when the user goes back. While GlobalPhoneResource.IsTombBack is set, the
 * page sends the user to the main page instead.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Elnodor.WindowsPhone;
using System.Windows.Input;
using Rendarix.View.Common;
using Elnodor.LBS;

namespace Rendarix.View.ValdeVex
{
    public partial class DetailedClassPage : PhoneApplicationPage
    {
        /// <summary>
        /// Created in OnNavigatedTo for New or Refresh navigation; the click handlers and
        /// OnNavigatedFrom assume it already exists.
        /// </summary>
        DetailedClassPageViewModel m_viewModel;

        public DetailedClassPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The top-level item whose children were last opened; clicking a different one collapses
        /// this item's children.
        /// </summary>
        private POITypeItemForUI CurrentClassItem
        {
            get;
            set;
        }

        /// <summary>
        /// The leaf entry currently drawn with the accent brush; it goes back to the background
        /// brush when another entry is picked.
        /// </summary>
        private TextBlock SelectedTextBlock 
        { 
            get; 
            set; 
        }


        private void OnBigTypeButtonClick(object sender, RoutedEventArgs e)
        {

            POITypeItemForUI item = ((FrameworkElement)sender).DataContext as POITypeItemForUI;
            // The first click, or a repeat click on the same group, only records the item, because
            // there is no other group to collapse.
            if (CurrentClassItem == null || CurrentClassItem == item)
            {
                CurrentClassItem = item;
                return;
            }
            CurrentClassItem.ChildVisibility = System.Windows.Visibility.Collapsed;
            CurrentClassItem = item;
        }

        private void OnSelectionClassItemClick(object sender, System.Windows.Input.GestureEventArgs e)
        {
            TextBlock textBlock = (TextBlock)sender;
            POITypeItemForUI item = ((FrameworkElement)textBlock).DataContext as POITypeItemForUI;
            // Entries with children are group headers and do not start a search.
            if (item.HasChild)
            {
                return;
            }
            if (SelectedTextBlock != null)
            {
                SelectedTextBlock.Foreground = (Resources["GlobalXamlTheme"] as GlobalXamlTheme).BackgroundBrush;
            }
            SelectedTextBlock = textBlock;
            SelectedTextBlock.Foreground = (Resources["GlobalXamlTheme"] as GlobalXamlTheme).PhoneAccentBrush;
            string name = item.POITypeCode;
            // The code is stored before the search starts, so pages opened later can read it.
            NavigationParameter.POITypeCode = name;
            // Each increment is matched by exactly one Decrement, in either the completion
            // callback or the failure callback.
            GlobalProgressIndicator.Increment();
            m_viewModel.ClassName = POICodeToNameConverter.GetPOITypeName(name);
            // Convert.ToInt32 with base 10 and then ToString normalises the code to decimal with
            // no leading zeros, for example "0105" becomes "105". A non-numeric code throws a
            // FormatException before any request is sent.
            m_viewModel.BeginSearchByClass(
                Convert.ToInt32(name, 10).ToString(),
                NavigationParameter.AroundSearchCoordinate.X,
                NavigationParameter.AroundSearchCoordinate.Y,
                new Action(OnLoadingDataCompleted),
                new Action<object, RequestExceptionEventArgs>(OnLoadingDataFailed));
        }

        private void OnLoadingDataCompleted()
        {
            // The callback is marshalled to the UI thread because it touches the progress
            // indicator and the NavigationService.
            Dispatcher.BeginInvoke(() =>
            {
                GlobalProgressIndicator.Decrement();
                GC.Collect();
                NavigationServiceEx.NavigatedToClassResultListPage(NavigationService);
            });
        }

        private void OnLoadingDataFailed(object sender, RequestExceptionEventArgs e)
        {
            Dispatcher.BeginInvoke(() =>
            {
                GlobalProgressIndicator.Decrement();
                // A cancelled request ends silently; any other failure message is shown in the
                // message bar.
                if (e.Message != RequestExceptionMessage.Canceled)
                {
                    RequestFailureMessageBar.ShowMessage(e.Message);
                }
                GC.Collect();

            });
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            // After a tombstone resume the page redirects to the main page, and OnNavigatedFrom
            // clears the flag when that redirect leaves.
            if (GlobalPhoneResource.IsTombBack)
            {
                NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
                return;
            }
            else
            {
                // The first action shows the system tray and gives the list a height of 600; the
                // second hides the tray and gives a height of 300. SyncOrientation chooses which
                // one runs from the current orientation.
                PageOrientationManager.SyncOrientation(this, () =>
                        {
                            SystemTray.IsVisible = true;
                            this.SelectionClassListBox.Height = 600.0;
                        },
                        () =>
                        {
                            SystemTray.IsVisible = false;
                            this.SelectionClassListBox.Height = 300.0;
                        });
            }
            // Returning with Back keeps the existing view model and its DataContext, so the
            // earlier list state stays.
            if (e.IsNavigationInitiator)
            {
                switch (e.NavigationMode)
                {
                    case NavigationMode.New:
                    case NavigationMode.Refresh:
                        SystemTray.ProgressIndicator = GlobalProgressIndicator.Current;
                        MapPanel mapPanel = MapPanel.GetInstance();
                        m_viewModel = new DetailedClassPageViewModel(mapPanel.POIComponent, mapPanel.Screen);
                        DataContext = m_viewModel;
                        break;

                }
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
            else
            {
                if (e.IsNavigationInitiator)
                {
                    switch (e.NavigationMode)
                    {
                        case NavigationMode.New:
                        case NavigationMode.Refresh:
                            // Forward navigation hands the class name and results to the result
                            // page through NavigationParameter.
                            NavigationParameter.ClassResultHeader = m_viewModel.ClassName;
                            NavigationParameter.ClassResultDetail = m_viewModel.ClassResult;

                            break;
                        case NavigationMode.Back:
                            // Leaving with Back cancels any search still in flight.
                            m_viewModel.Abort();
                            break;

                    }
                }
            }
            base.OnNavigatedFrom(e);
        }
    }
}
