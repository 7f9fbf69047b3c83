/*
 * Shows the steps of a walking route as a list and lets the user switch to the shared map panel,
 * whose XNA rendering draws the route. The app-bar button and a tap on a list item both toggle
 * between the two views. When XNA is running they return to the list; otherwise they hide the
 * list, load the walk route into the walk-route component and start rendering. The page plugs
 * itself into MapPanel through IMapPanelPage. On navigations the app starts, it turns on
 * walk-route display and turns off map tapping, favorites, hold search, cusp editing and the
 * location bubble, and it undoes this on leaving.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Tasks;
using Microsoft.Phone.Shell;
using Elnodor.LBS;
using Elnodor.WindowsPhone;
using System.Windows.Input;
using Rendarix.View.Common;
namespace Rendarix.View.ValdeVex
{
    public partial class RouteWalkDetailPage : PhoneApplicationPage, MapPanel.IMapPanelPage
    {
        /// <summary>
        /// MapPanel引用
        /// </summary>
        private MapPanel m_mapPanel;

        private RouteWalkDetailPageViewModel m_viewModel;

        /// <summary>
        /// Toggle button; its icon points up while the list is visible and down while the map is
        /// shown.
        /// </summary>
        Microsoft.Phone.Shell.ApplicationBarIconButton DisplayButton = new Microsoft.Phone.Shell.ApplicationBarIconButton
        {
             IconUri = new Uri("/Images/AppBar/appbar.transform.up.png", UriKind.Relative),
             Text = "切换显示",
        };

        Microsoft.Phone.Shell.ApplicationBarMenuItem TurnBackMenuItem = new Microsoft.Phone.Shell.ApplicationBarMenuItem
        {
            Text = "快速返回",
        };

        public RouteWalkDetailPage()
        {
            InitializeComponent();

            // Both items are appended in code, so this.ApplicationBar must already be set when the
            // constructor runs.
            DisplayButton.Click += new EventHandler(ApplicationBarIconButton_Click);
            TurnBackMenuItem.Click += new EventHandler(TurnBackButtonClick);
            this.ApplicationBar.Buttons.Add(DisplayButton);
            this.ApplicationBar.MenuItems.Add(TurnBackMenuItem);

        }
        private void ApplicationBarIconButton_Click(object sender, EventArgs e)
        {
            // XNA running means the map is showing, so the click goes back to the list.
            if (m_mapPanel.XNAPageFramework.IsRunning)
            {
                SwitchSilverlight();
            }
            else
            {
                ShowViewPage();

                m_mapPanel.WalkRouteComponent.Enabled = true;
                m_mapPanel.WalkRouteComponent.SetData(NavigationParameter.WalkRoute);

                // LocateAndZoom runs only on the first map display, or on the first one after an
                // item tap sets the flag again; later toggles keep the current map view.
                if (m_needSetMap)
                {
                    m_needSetMap = false;
                    m_mapPanel.WalkRouteComponent.LocateAndZoom();
                }
                
                // Back/forward stepping is enabled only when the route has more than one link; a
                // single-link route leaves it off.
                m_mapPanel.BackForwardComponent.Enabled = NavigationParameter.WalkRoute.Links.Length > 1;
                m_mapPanel.XNAPageFramework.Run();
            }
        }
        /// <summary>
        /// True until the toolbar path has called LocateAndZoom; OnWalkDetailItemClick sets it back
        /// to true after showing a chosen link.
        /// </summary>
        private bool m_needSetMap = true;
        private void SwitchSilverlight()
        {
            this.ViewTextBlock.Visibility = System.Windows.Visibility.Collapsed;
            this.BorderCanvas.Visibility = System.Windows.Visibility.Collapsed;

            RouteDetailPanel.Visibility = System.Windows.Visibility.Visible;
            DisplayButton.IconUri = new Uri("/Images/AppBar/appbar.transform.up.png", UriKind.Relative);
            // Stops XNA rendering asynchronously with an empty completion callback; the list is
            // already visible before rendering stops.
            m_mapPanel.XNAPageFramework.AsyncStop(() =>
            {
                
            });
        }

        /// <summary>
        /// Only changes visibility and the icon; callers start XNA themselves.
        /// </summary>
        private void ShowViewPage()
        {
            RouteDetailPanel.Visibility = Visibility.Collapsed;
            ViewTextBlock.Visibility = Visibility.Visible;
            BorderCanvas.Visibility = Visibility.Visible;
            DisplayButton.IconUri = new Uri("/Images/AppBar/appbar.transform.down.png", UriKind.Relative);
        }

        /// <summary>
        /// Called on navigations into the page that the app started.
        /// NavigateFromComponentUnregister reverses each switch except ReserveRoute, which stays
        /// true, and it also turns the back/forward component off.
        /// </summary>
        void NavigateToComponentRegister()
        {
            m_mapPanel.WalkRouteComponent.Enabled = true;
            m_mapPanel.FavoriteComponent.HitEnabled = false;
            m_mapPanel.ViewComponent.TapHitEnabled = false;
            m_mapPanel.HoldSearchComponent.Enabled = false;
            m_mapPanel.RouteCuspComponent.SetEditable(false);
            NavigationParameter.ReserveRoute = true;
            m_mapPanel.MyLocationBubbleComponent.Enabled = false;
        }

        void NavigateFromComponentUnregister()
        {
            m_mapPanel.WalkRouteComponent.Enabled = false;
            m_mapPanel.BackForwardComponent.Enabled = false;
            m_mapPanel.ViewComponent.TapHitEnabled = true;
            m_mapPanel.FavoriteComponent.HitEnabled = true;
            m_mapPanel.HoldSearchComponent.Enabled = true;
            m_mapPanel.RouteCuspComponent.SetEditable(true);
            m_mapPanel.MyLocationBubbleComponent.Enabled = true;
        }

        /// <summary>
        /// Drops the open bubble, the saved route-search page state and the route's source and
        /// destination before going to the main map.
        /// </summary>
        private void TurnBackButtonClick(object sender, EventArgs e)
        {
            m_mapPanel.BubbleComponent.BreakCurrentBubble();
            NavigationParameter.RouteSearchPageState = null;
            m_mapPanel.RouteCuspComponent.ClearSourceAndDest();
            NavigationServiceEx.NavigatedToMainMapPage(this.NavigationService); 
        }

        #region IMapPanelPage 成员

        /// <summary>
        /// Gives MapPanel this page, its layout root and the named view elements it draws into;
        /// both AutoModify flags return true.
        /// </summary>
        Microsoft.Phone.Controls.PhoneApplicationPage MapPanel.IMapPanelPage.Page
        {
            get { return this; }
        }

        Panel MapPanel.IMapPanelPage.LayoutRoot
        {
            get { return this.LayoutRoot; }
        }

        bool MapPanel.IMapPanelPage.AutoModifyApplication
        {
            get { return true; }
        }

        bool MapPanel.IMapPanelPage.AutoModifySystemtray
        {
            get { return true; }
        }

        /// <summary>
        /// Plain storage kept for MapPanel; nothing in this page reads or writes it.
        /// </summary>
        bool MapPanel.IMapPanelPage.LastXNARunState { get; set; }

        TextBlock MapPanel.IMapPanelPage.ViewTextBlock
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

        /// <summary>
        /// Index passed to SetSelectedLink; it is -1 on a fresh entry and otherwise the tapped
        /// item's LinkIndex minus one.
        /// </summary>
        private int LinkIndex { get; set; }

        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            // While the map is shown, Back returns to the list and cancels the navigation; the
            // base method is still called, with Cancel set.
            if (m_mapPanel.XNAPageFramework.IsRunning)
            {
                SwitchSilverlight();
                e.Cancel = true;
            }
            base.OnBackKeyPress(e);
        }

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            // After tombstoning, the page redirects to the main map and skips all setup and the
            // base call; OnNavigatedFrom clears the flag.
            if (GlobalPhoneResource.IsTombBack)
            {
                NavigationServiceEx.NavigatedToMainMapPage(this.NavigationService);                
                return;
            }

            m_mapPanel = MapPanel.GetInstance();
            // Components are switched only on navigations the app started, while
            // MapPanel.OnNavigatedTo receives this page on every entry.
            if (e.IsNavigationInitiator)
            {
                NavigateToComponentRegister();                
            }

            m_mapPanel.OnNavigatedTo(this, e);

            switch (e.NavigationMode)
            {
                case System.Windows.Navigation.NavigationMode.New: 
                case System.Windows.Navigation.NavigationMode.Forward:
                    SystemTray.ProgressIndicator = GlobalProgressIndicator.Current;

                    // 面板图置顶
                    RouteDetailPanel.Visibility = System.Windows.Visibility.Visible;

                    // 进入模式
                    LinkIndex = -1;
                    // A new view model is built only on New or Forward; Back keeps the old one and
                    // its data context.
                    m_viewModel = new RouteWalkDetailPageViewModel(NavigationParameter.WalkRoute,
                            m_mapPanel.RouteCuspComponent);
                    // 重新定向显示item
                    this.DataContext = m_viewModel;

                    break;
                case System.Windows.Navigation.NavigationMode.Back:
                default:
                    // Register does not touch the back/forward component, which Unregister turned
                    // off on leaving. So when the map is still running, the route data is set
                    // again and back/forward is re-enabled under the same more-than-one-link rule.
                    if (e.IsNavigationInitiator)
                    {
                        if (m_mapPanel.XNAPageFramework.IsRunning)
                        {
                            m_mapPanel.WalkRouteComponent.Enabled = true;
                            m_mapPanel.WalkRouteComponent.SetData(NavigationParameter.WalkRoute);
                            m_mapPanel.BackForwardComponent.Enabled = NavigationParameter.WalkRoute.Links.Length > 1;
                        }
                    }
                    break;
            }
            base.OnNavigatedTo(e);
        }

        protected override void OnNavigatedFrom(System.Windows.Navigation.NavigationEventArgs e)
        {            
            if (GlobalPhoneResource.IsTombBack)
            {     
                GlobalPhoneResource.IsTombBack = false;
                return;
            }

            // MapPanel is told about every departure, but components are reset only when the app
            // started the navigation.
            m_mapPanel.OnNavigatedFrom(e);
            if (e.IsNavigationInitiator)
            {
                NavigateFromComponentUnregister();
            }
            base.OnNavigatedFrom(e);
        }


        private void OnWalkDetailItemClick(object sender, System.Windows.Input.GestureEventArgs e)
        {
            if (m_mapPanel.XNAPageFramework.IsRunning)
            {
                SwitchSilverlight();
            }
            else
            {
                ShowViewPage();
                // Unlike the toolbar path, this path enables back/forward whatever the number of
                // links.
                m_mapPanel.BackForwardComponent.Enabled = true;
                // Example: an item whose link has LinkIndex 3 sets LinkIndex to 2, which is then
                // passed to SetSelectedLink after a first argument of 0.
                LinkIndex = (((sender as TextBlock).DataContext) as WalkOrBusLink).LinkIndex-1;
                m_mapPanel.WalkRouteComponent.SetData(m_viewModel.WalkRoute);
                m_mapPanel.WalkRouteComponent.SetSelectedLink(0, LinkIndex, true, true);                                
                m_mapPanel.XNAPageFramework.Run();
                m_needSetMap = true;
            }
        }
    }
}
