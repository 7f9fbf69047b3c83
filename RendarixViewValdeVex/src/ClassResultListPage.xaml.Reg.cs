/*
 * Runs a page that shows category search results either as a list or on the shared XNA map,
 * switching between the two through an app-bar button, the back key and list taps. Navigation
 * hooks fetch the map panel singleton, take the header and view model from NavigationParameter on
 * forward entry, and register or unregister the POI component's settings and hit handler. Paged
 * loading of more results raises the global progress indicator and lowers it in either completion
 * callback. The explicit IMapPanelPage members hand the map panel this page's XAML elements.
 */
using System;
using System.Windows.Controls;
using System.Windows.Navigation;
using Rendarix.View.Common;
using Elnodor.LBS;
using Elnodor.WindowsPhone;
using Elnodor.WindowsPhone.Device;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Microsoft.Xna.Framework.Graphics;
using System.ComponentModel;

namespace Rendarix.View.ValdeVex
{
    public partial class ClassResultListPage : PhoneApplicationPage, MapPanel.IMapPanelPage
    {
        /// <summary>
        /// Toggles between list and map, and its icon shows which way the next tap goes: "up" while
        /// the list is showing, "down" while the map is.
        /// </summary>
        private ApplicationBarIconButton DisplayButton = new ApplicationBarIconButton()
        {
            IconUri = new Uri("/Images/AppBar/appbar.transform.up.png", UriKind.Relative),
            Text = "切换显示"
        };

        private ApplicationBarMenuItem TurnBackMenuItem = new ApplicationBarMenuItem()
        {
            Text = "快速返回"
        };

        /// <summary>
        /// The button and menu item are added in code after InitializeComponent, so the
        /// ApplicationBar declared in XAML must already exist when this runs.
        /// </summary>
        public ClassResultListPage()
        {
            InitializeComponent();
            TurnBackMenuItem.Click += TurnBackButtonClick;
            ApplicationBar.MenuItems.Add(TurnBackMenuItem);
            DisplayButton.Click += ApplicationBarIconButton_Click;
            ApplicationBar.Buttons.Add(DisplayButton);
        }
        #region 界面响应
        /// <summary>
        /// If the map is running, this returns to the list. Otherwise it shows the map overlay with
        /// every result in the view model.
        /// </summary>
        private void ApplicationBarIconButton_Click(object sender, EventArgs e)
        {
            if (m_mapPanel.XNAPageFramework.IsRunning)
            {
                SwitchSilverlight();
            }
            else
            {
                SearchPivot.Visibility = System.Windows.Visibility.Collapsed;
                ViewTextBlock.Visibility = System.Windows.Visibility.Visible;
                BorderCanvas.Visibility = System.Windows.Visibility.Visible;
                DisplayButton.IconUri = new Uri("/Images/AppBar/appbar.transform.down.png", UriKind.Relative);
                m_mapPanel.POIComponent.SetDisplayPOICollection(m_viewModel.Poies, POISearchType.周边搜索, m_header);
                // Back/forward stepping is only offered when there is more to step through: 1
                // result disables it, 2 or more enable it.
                m_mapPanel.BackForwardComponent.Enabled = m_viewModel.Poies.Count > 1;
                // The first map display after entering frames all results. Later toggles keep the
                // camera where the user left it until m_needSetMap is set again.
                if (m_needSetMap)
                {
                    m_needSetMap = false;
                    m_mapPanel.POIComponent.LocateAndZoom();
                }
                m_mapPanel.XNAPageFramework.Run();
            }
        }

        /// <summary>
        /// Restores the list view. The XNA framework is stopped asynchronously with an empty
        /// callback, so nothing waits for the stop to finish.
        /// </summary>
        private void SwitchSilverlight()
        {
            ViewTextBlock.Visibility = System.Windows.Visibility.Collapsed;
            BorderCanvas.Visibility = System.Windows.Visibility.Collapsed;
            SearchPivot.Visibility = System.Windows.Visibility.Visible;
            DisplayButton.IconUri = new Uri("/Images/AppBar/appbar.transform.up.png", UriKind.Relative);
            m_mapPanel.XNAPageFramework.AsyncStop(() => { });
        }

        /// <summary>
        /// Quick return tears down the search: it closes any open bubble, aborts pending requests,
        /// disposes the view model and clears it before jumping to the main map page.
        /// </summary>
        private void TurnBackButtonClick(Object sender, EventArgs e)
        {
            m_mapPanel.BubbleComponent.BreakCurrentBubble();
            m_viewModel.Abort();
            m_viewModel.Dispose();
            m_viewModel = null;
            NavigationServiceEx.NavigatedToMainMapPage(NavigationService);
        }

        /// <summary>
        /// Tapping a list row opens the map centred on that result's popup while still loading the
        /// whole result set into the POI component.
        /// </summary>
        private void OnClassResultListBoxItemClick(object sender, System.Windows.Input.GestureEventArgs e)
        {
            // The tapped POI is published through NavigationParameter, which the POI component
            // calls below also read.
            NavigationParameter.POI = ((sender as Grid).DataContext as POIForUI).Poi;
            DisplayButton.IconUri = new Uri("/Images/AppBar/appbar.transform.down.png", UriKind.Relative);
            SearchPivot.Visibility = System.Windows.Visibility.Collapsed;
            ViewTextBlock.Visibility = System.Windows.Visibility.Visible;
            BorderCanvas.Visibility = System.Windows.Visibility.Visible;
            DisplayButton.IconUri = new Uri("/Images/AppBar/appbar.transform.down.png", UriKind.Relative);
            // Popup has already positioned the map on one POI. Setting the flag makes the next
            // app-bar toggle re-frame all results instead of keeping this single-POI view.
            m_needSetMap = true;
            m_mapPanel.POIComponent.SetDisplayPOICollection(m_viewModel.Poies, NavigationParameter.POI);
            m_mapPanel.POIComponent.Enabled = true;
            m_mapPanel.POIComponent.Popup(NavigationParameter.POI, true);
            m_mapPanel.BackForwardComponent.Enabled = m_viewModel.Poies.Count > 1;
            m_mapPanel.XNAPageFramework.Run();
        }

        /// <summary>
        /// Each Increment here is balanced by exactly one Decrement in OnLoadingDataCompleted or
        /// OnLoadingDataFailed.
        /// </summary>
        private void OnClassResultMoreInfoButtonClick(object sender, System.Windows.Input.GestureEventArgs e)
        {
            GlobalProgressIndicator.Increment();
            m_viewModel.ContinueRequest(OnLoadingDataCompleted, OnLoadingDataFailed);
        }

        #endregion
        #region 组件管理
        /// <summary>
        /// Called only on in-app navigation into the page. It enables POI hit testing and
        /// subscribes OnPOIHitted; NavigateFromComponentUnregister undoes both.
        /// </summary>
        private void NavigateToComponentRegister()
        {
            m_mapPanel.POIComponent.Enabled = true;
            m_mapPanel.POIComponent.POIHitted += OnPOIHitted;
        }
        private void NavigateFromComponentUnregister()
        {
            m_mapPanel.POIComponent.Enabled = false;
            m_mapPanel.BackForwardComponent.Enabled = false;
            m_mapPanel.POIComponent.POIHitted -= OnPOIHitted;
        }

        /// <summary>
        /// Tapping a POI on the map opens its detail page, passing the POI through
        /// NavigationParameter.
        /// </summary>
        private void OnPOIHitted(object sender, Elnodor.LBS.POIHittedEventArgs e)
        {
            NavigationParameter.POI = e.POI;
            NavigationServiceEx.NavigatedToPOIDetailPage(NavigationService);
        }
        #endregion
        #region 请求相关
        /// <summary>
        /// The request callbacks are marshalled through Dispatcher.BeginInvoke so the progress
        /// indicator is updated on the UI thread.
        /// </summary>
        private void OnLoadingDataCompleted()
        {
            Dispatcher.BeginInvoke(() =>
            {
                GlobalProgressIndicator.Decrement();
            });
        }
        private void OnLoadingDataFailed(object sender, RequestExceptionEventArgs e)
        {
            Dispatcher.BeginInvoke(() =>
            {
                GlobalProgressIndicator.Decrement();
                // A cancelled request, such as one stopped by Abort, still lowers the indicator
                // but shows no failure message.
                if (e.Message != RequestExceptionMessage.Canceled)
                {
                    RequestFailureMessageBar.ShowMessage(e.Message);
                }
            });
        }
        #endregion

        #region 重载方法

        /// <summary>
        /// While the map is showing, Back returns to the list and cancels leaving the page. A
        /// second Back then navigates away normally.
        /// </summary>
        protected override void OnBackKeyPress(CancelEventArgs e)
        {
            if (m_mapPanel.XNAPageFramework.IsRunning)
            {
                SwitchSilverlight();
                e.Cancel = true;
            }
            base.OnBackKeyPress(e);
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            // After a tombstone resume the page skips all setup and redirects to the main page.
            // OnNavigatedFrom then clears IsTombBack and skips its own teardown for that
            // departure.
            if (GlobalPhoneResource.IsTombBack)
            {
                NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
                return;
            }
            // The map panel must be fetched before anything else, because every later step and
            // every handler in this class goes through m_mapPanel.
            m_mapPanel = MapPanel.GetInstance();
            m_mapPanel.OnNavigatedTo(this, e);
            // Page state is only changed for navigations started inside the app. Other arrivals
            // leave fields and component registrations as they were.
            if (e.IsNavigationInitiator)
            {
                switch (e.NavigationMode)
                {
                    case NavigationMode.New:
                    case NavigationMode.Forward:
                        // On a fresh or forward arrival the page loads the header and view model
                        // that the caller placed in NavigationParameter, binds them, and starts in
                        // list mode.
                        SystemTray.ProgressIndicator = GlobalProgressIndicator.Current;
                        m_header = NavigationParameter.ClassResultHeader;
                        m_viewModel = NavigationParameter.ClassResultDetail;
                        DataContext = m_viewModel;
                        SearchPivot.Title = m_header;
                        SwitchSilverlight();
                        break;
                    // Returning from a page such as POI detail while the map was left running
                    // reloads this page's results into the POI component and re-evaluates
                    // back/forward stepping with the same count rule.
                    case NavigationMode.Back:
                        if (m_mapPanel.XNAPageFramework.IsRunning)
                        {
                            m_mapPanel.POIComponent.SetDisplayPOICollection(m_viewModel.Poies, POISearchType.周边搜索, m_header);
                            m_mapPanel.BackForwardComponent.Enabled = m_viewModel.Poies.Count > 1;
                        }
                        break;
                    default:
                        break;
                }
                NavigateToComponentRegister();
            }
            base.OnNavigatedTo(e);        
        }
              
        /// <summary>
        /// Mirrors OnNavigatedTo: teardown only happens for in-app navigations, and a
        /// tombstone-back departure resets the flag and does nothing else.
        /// </summary>
        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            if (GlobalPhoneResource.IsTombBack)
            {
                GlobalPhoneResource.IsTombBack = false;
                return;
            }
            m_mapPanel.OnNavigatedFrom(e);
            if (e.IsNavigationInitiator)
            {
                switch (e.NavigationMode)
                {
                    case NavigationMode.New:
                        break;
                    // Leaving backwards aborts outstanding requests and closes the bubble.
                    // m_viewModel can already be null if quick return disposed it.
                    case NavigationMode.Back:
                        if (m_viewModel != null)
                        {
                            m_viewModel.Abort();
                        }
                        m_mapPanel.BubbleComponent.BreakCurrentBubble();
                        break;
                    default:
                        break;
                }
                // Unregistering on every in-app departure keeps OnPOIHitted from being attached
                // twice when the page is entered again.
                NavigateFromComponentUnregister();
            }
            base.OnNavigatedFrom(e);
        }

        #endregion

        #region IMapPanelPage 成员

        /// <summary>
        /// Explicit IMapPanelPage members give the map panel this page's named XAML elements
        /// without making them public on the page.
        /// </summary>
        System.Windows.Controls.TextBlock MapPanel.IMapPanelPage.ViewTextBlock
        {
            get { return this.ViewTextBlock; }
        }

        System.Windows.Controls.Border MapPanel.IMapPanelPage.OutsideBorder
        {
            get { return this.OutsideBorder; }
        }

        System.Windows.Controls.Border MapPanel.IMapPanelPage.InsideBorder
        {
            get { return this.InsideBorder; }
        }

        System.Windows.Controls.TextBlock MapPanel.IMapPanelPage.BorderTextBlock
        {
            get { return this.BorderTextBlock; }
        }

        #endregion

        #region IMapPanelPage 成员

        Microsoft.Phone.Controls.PhoneApplicationPage MapPanel.IMapPanelPage.Page
        {
            get { return this; }
        }

        Panel MapPanel.IMapPanelPage.LayoutRoot
        {
            get { return LayoutRoot; }
        }

        /// <summary>
        /// Both flags are fixed at true for this page.
        /// </summary>
        bool MapPanel.IMapPanelPage.AutoModifyApplication
        {
            get { return true; }
        }

        bool MapPanel.IMapPanelPage.AutoModifySystemtray
        {
            get { return true; }
        }

        /// <summary>
        /// Plain auto-property storage with no logic of its own.
        /// </summary>
        bool MapPanel.IMapPanelPage.LastXNARunState
        {
            get;
            set;
        }


        #endregion
    }
}
