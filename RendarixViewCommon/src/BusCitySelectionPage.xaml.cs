/*
 * Lets the user pick a city for bus searches and hands the choice back through the view model's
 * NavigationBack. The user either types into a search box whose matches come from the view model,
 * or taps an entry in a province list. Tapping a province slides out CitysGrid inside popups with
 * that province's cities, and tapping one of those cities builds the result with the province as
 * FullName. OnNavigatedTo creates the view model and lays the page out for portrait or landscape,
 * and the event handlers rely on m_viewModel having been set there first. m_cityInfo is shared
 * between the tap handlers, so a province tap must create it before a city tap fills it.
 */
#pragma warning disable 1591

namespace Rendarix.View.Common
{
    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Navigation;
    using System.Windows.Controls;
    using Microsoft.Phone.Controls;
    using Microsoft.Phone.Shell;
    using Microsoft.Xna.Framework.Input.Touch;
    using Elnodor.LBS;
    using Elnodor.WindowsPhone;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using GestureEventArgs = System.Windows.Input.GestureEventArgs;
    
    
    public class BusCitySelectionPage : PhoneApplicationPage
    {
        
        internal System.Windows.Controls.Grid LayoutRoot;
        
        internal System.Windows.Controls.StackPanel TitlePanel;
        
        internal System.Windows.Controls.TextBlock ApplicationTitle;
        
        internal Microsoft.Phone.Controls.PhoneTextBox SearchInfoTextBox;
        
        internal System.Windows.Controls.TextBlock HintTextBlock;
        
        internal System.Windows.Controls.ListBox AdminListBox;
        
        internal System.Windows.Controls.ListBox MatchListBox;
        
        internal System.Windows.Controls.Primitives.Popup CityPopup;
        
        internal Rendarix.View.Common.ActiveGrid CitysGrid;
        
        internal System.Windows.Controls.TextBlock ProvinceName;
        
        internal System.Windows.Controls.ListBox CitysListBox;
        
        internal System.Windows.Controls.Primitives.Popup BackgroundPopup;
        
        internal System.Windows.Controls.Grid BackgroundGrid;
        
        /// <summary>
        /// Set on the first InitializeComponent call so the XAML is loaded and the fields are wired
        /// only once.
        /// </summary>
        private bool _contentLoaded;

        /// <summary>
        /// Created in OnNavigatedTo only when the app itself starts the navigation; the handlers
        /// below use it without a null check.
        /// </summary>
        private CitySelectionPageViewModelBase m_viewModel;

        /// <summary>
        /// Result passed to NavigationBack. It is replaced by a new instance on each province or
        /// search-match tap, while a city tap in the popup reuses the instance made by the
        /// preceding province tap.
        /// </summary>
        private CityInfo m_cityInfo;

        /// <summary>
        /// Name from the last province tap, copied into FullName when a city inside its popup is
        /// chosen.
        /// </summary>
        private string m_provinceName;


        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public 
        void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            System.Windows.Application.LoadComponent(this, new System.Uri("/Rendarix.View.Common;component/View/BusCitySelectionPage.xaml", System.UriKind.Relative));
            this.LayoutRoot = ((System.Windows.Controls.Grid)(this.FindName("LayoutRoot")));
            this.TitlePanel = ((System.Windows.Controls.StackPanel)(this.FindName("TitlePanel")));
            this.ApplicationTitle = ((System.Windows.Controls.TextBlock)(this.FindName("ApplicationTitle")));
            this.SearchInfoTextBox = ((Microsoft.Phone.Controls.PhoneTextBox)(this.FindName("SearchInfoTextBox")));
            this.HintTextBlock = ((System.Windows.Controls.TextBlock)(this.FindName("HintTextBlock")));
            this.AdminListBox = ((System.Windows.Controls.ListBox)(this.FindName("AdminListBox")));
            this.MatchListBox = ((System.Windows.Controls.ListBox)(this.FindName("MatchListBox")));
            this.CityPopup = ((System.Windows.Controls.Primitives.Popup)(this.FindName("CityPopup")));
            this.CitysGrid = ((Rendarix.View.Common.ActiveGrid)(this.FindName("CitysGrid")));
            this.ProvinceName = ((System.Windows.Controls.TextBlock)(this.FindName("ProvinceName")));
            this.CitysListBox = ((System.Windows.Controls.ListBox)(this.FindName("CitysListBox")));
            this.BackgroundPopup = ((System.Windows.Controls.Primitives.Popup)(this.FindName("BackgroundPopup")));
            this.BackgroundGrid = ((System.Windows.Controls.Grid)(this.FindName("BackgroundGrid")));
        }

        /// <summary>
        /// Makes the first landscape arrival force the landscape layout regardless of the previous
        /// orientation.
        /// </summary>
        private bool m_firstTime = true;

        public BusCitySelectionPage()
        {
            this.InitializeComponent();
        }


        /// <summary>
        /// Copies the identifying fields of item onto m_cityInfo, which must already exist;
        /// FullName is left for the caller to set.
        /// </summary>
        private void UpdateCityInfo(AdminItem item)
        {
            m_cityInfo.Name = item.Name;
            m_cityInfo.FirstLetters = item.FirstLetters;
            m_cityInfo.Code = item.Code;
            m_cityInfo.AdminItemType = item.AdminItemType;
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            // Gesture listening starts only for navigations the app itself began, which matches
            // the Stop in OnNavigatedFrom.
            if (e.IsNavigationInitiator)
            {
                SilverlightGestureListener.Start();
            }

            // When the flag is set, the page sends the user to the main page and returns early, so
            // on this path there is no layout, no view model and no base call.
            if (GlobalPhoneResource.IsTombBack)
            {
                this.NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
                return;
            }
            else
            {
                // The first action sets portrait sizes (480x800) and the second landscape sizes
                // (800x480); both size LayoutRoot to the full screen and park CitysGrid.
                this.SyncOrientation(
                    () =>
                    {
                        // 切换到竖屏
                        SystemTray.IsVisible = true;
                        LayoutRoot.Width = 480;
                        LayoutRoot.Height = 800;

                        // CitysGrid's left margin equals the screen width, and its Offset is the
                        // negative of its own width: -390 here, -600 in the landscape branches.
                        CitysGrid.Width = 390;
                        CitysGrid.Height = 800;
                        CitysGrid.Margin = new Thickness(480, 0, 0, 0);
                        CitysGrid.Offset = -390;
                        CitysGrid.Margin = new Thickness(480, 0, 0, 0);
                        CitysGrid.UpdateLayout();
                        // Receives the page's current orientation after the new sizes have been
                        // laid out.
                        CitysGrid.ChangePhoneOrientation(this.Orientation);
                    },
                    () =>
                    {
                        // 第一次进入时强制旋转到横屏
                        if (m_firstTime)
                        {
                            m_firstTime = false;

                            // 进入后固定横屏
                            SystemTray.IsVisible = false;
                            LayoutRoot.Width = 800;
                            LayoutRoot.Height = 480;

                            CitysGrid.Width = 600;
                            CitysGrid.Height = 480;
                            CitysGrid.Margin = new Thickness(800, 0, 0, 0);
                            CitysGrid.Offset = -600;
                            CitysGrid.Margin = new Thickness(800, 0, 0, 0);
                            CitysGrid.UpdateLayout();
                            CitysGrid.ChangePhoneOrientation(this.Orientation);
                        }
                        else
                        {
                            // A switch between landscape variants keeps the current 800x480
                            // layout, while any other previous orientation, such as portrait,
                            // triggers the landscape relayout.
                            var preOrientation = PageOrientationManager.PreviousOrientation;
                            switch (preOrientation)
                            {
                                case Microsoft.Phone.Controls.PageOrientation.Landscape:
                                case Microsoft.Phone.Controls.PageOrientation.LandscapeLeft:
                                case Microsoft.Phone.Controls.PageOrientation.LandscapeRight:
                                    break;
                                default:
                                    // 切换到横屏
                                    SystemTray.IsVisible = false;
                                    LayoutRoot.Width = 800;
                                    LayoutRoot.Height = 480;

                                    CitysGrid.Width = 600;
                                    CitysGrid.Height = 480;
                                    CitysGrid.Margin = new Thickness(800, 0, 0, 0);
                                    CitysGrid.Offset = -600;
                                    CitysGrid.Margin = new Thickness(800, 0, 0, 0);
                                    CitysGrid.UpdateLayout();
                                    CitysGrid.ChangePhoneOrientation(this.Orientation);

                                    break;
                            }
                        }
                    });
            }

            // A fresh view model is created only for in-app navigations; any other return to this
            // page keeps the earlier one and its DataContext.
            if (e.IsNavigationInitiator)
            {
                m_viewModel = CitySelectionPageViewModelBase.Create();
                DataContext = m_viewModel;
            }

            base.OnNavigatedTo(e);
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            if (e.IsNavigationInitiator)
            {
                SilverlightGestureListener.Stop();
            }
            // Clears the flag that made OnNavigatedTo redirect, so the next visit runs normally,
            // and skips the base call.
            if (GlobalPhoneResource.IsTombBack)
            {
                GlobalPhoneResource.IsTombBack = false;
                return;
            }
            base.OnNavigatedFrom(e);
        }


        protected override void OnBackKeyPress(CancelEventArgs e)
        {
            // Back first closes the search match list and re-enables the province list. If
            // CitysGrid is also extended, the same press contracts it too, and either case cancels
            // the back navigation.
            if (MatchListBox.Visibility == Visibility.Visible)
            {
                MatchListBox.Visibility = Visibility.Collapsed;
                AdminListBox.IsEnabled = true;
                e.Cancel = true;
            }
            if (this.CitysGrid.IsExtend)
            {
                this.CitysGrid.Contract();
                e.Cancel = true;
            }
            base.OnBackKeyPress(e);
        }

        private void OnAdminAreaItemClick(object sender, GestureEventArgs e)
        {
            // The sender is the item's Grid, whose DataContext is the tapped entry; any other
            // sender type fails this cast.
            ProvienceItem item = (ProvienceItem)(sender as Grid).DataContext;

            m_cityInfo = new CityInfo();
            UpdateCityInfo(item);
            
            // A city entry is final and returns at once; any other type opens the city popup
            // filled from that entry's Cities.
            if (item.AdminItemType == AdminItemType.City)
            {
                m_viewModel.NavigationBack(this.NavigationService, m_cityInfo);
            }
            else
            {
                m_provinceName = item.Name;
                // BackgroundPopup opens first and CityPopup is closed before being reopened; the
                // grid is activated before Extend is called.
                BackgroundPopup.IsOpen = true;
                CityPopup.IsOpen = false;
                CityPopup.IsOpen = true;
                CitysGrid.IsActive = true;
                CitysGrid.Extend();
                ProvinceName.Text = item.Name;
                
                CitysListBox.DataContext = item.Cities;
            }
        }

        private void OnCityItemClick(object sender, GestureEventArgs e)
        {
            // m_cityInfo here is the instance created by the province tap that opened the popup;
            // its fields are overwritten with the city's, and FullName becomes the province name.
            CityItem item = (CityItem)(sender as TextBlock).DataContext;
            UpdateCityInfo(item);
            m_cityInfo.FullName = m_provinceName;
            m_viewModel.NavigationBack(this.NavigationService, m_cityInfo);
        }

        private void OnCitysGridAnimationCompleted(object sender, EventArgs e)
        {
            // Runs after every grid animation, but only after a contraction are the background
            // popup closed and the grid deactivated.
            if (!CitysGrid.IsExtend)
            {
                BackgroundPopup.IsOpen = false;
                CitysGrid.IsActive = false;
            }
        }

        private void OnHintTextTap(object sender, GestureEventArgs e)
        {
            this.SearchInfoTextBox.Focus();
        }

        private void OnSearchInfoTextBoxChanged(object sender, TextChangedEventArgs e)
        {
            // An empty box shows the hint and moves focus to the page.
            if (String.IsNullOrEmpty((sender as PhoneTextBox).Text))
            {
                HintTextBlock.Visibility = Visibility.Visible;
                this.Focus();
            }
            else
            {
                HintTextBlock.Visibility = Visibility.Collapsed;
            }

            // Every change, including clearing the box, refreshes the view model's match list with
            // the current text, and focus then goes back to the search box.
            m_viewModel.UpdateBusHistoryList(this.SearchInfoTextBox.Text);
            this.SearchInfoTextBox.Focus();
        }

        private void OnSearchInfoTextBoxGotFocus(object sender, RoutedEventArgs e)
        {
            // While the box has focus, the province list is disabled and the match list is shown.
            this.AdminListBox.IsEnabled = false;
            //匹配列表自动填充行走查询历史查询历史
            this.MatchListBox.Visibility = Visibility.Visible;
        }

        private void OnSearchInfoTextBoxLostFocus(object sender, RoutedEventArgs e)
        {
            // The match list stays open after focus leaves as long as it has entries, so one can
            // still be tapped; OnBackKeyPress closes it.
            if (this.MatchListBox.Items.Count == 0)
            {
                //隐藏行走匹配列表
                this.MatchListBox.Visibility = Visibility.Collapsed;
                this.AdminListBox.IsEnabled = true;
            }
        }

        private void OnInputNotesItemClick(object sender, GestureEventArgs e)
        {
            // District and province matches send back a fresh, empty CityInfo. Only a city match
            // copies its fields, and it also takes its Host's name as FullName when a Host exists.
            m_cityInfo = new CityInfo();
            AdminItem item = (AdminItem)(sender as TextBlock).DataContext;
            switch (item.AdminItemType)
            {
                case AdminItemType.City:
                    //向查询视图返回用户选择城市和查询内容
                    UpdateCityInfo(item);
                    if (item.Host != null)
                        m_cityInfo.FullName = item.Host.Name;
                    break;
                case AdminItemType.District:
                    break;
                case AdminItemType.Province:
                    break;
            }
            m_viewModel.NavigationBack(this.NavigationService, m_cityInfo);
        }
    }
}

#pragma warning restore 1591
