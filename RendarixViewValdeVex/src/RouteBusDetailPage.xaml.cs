/*
 * Shows the detail of one bus transfer plan, either as a list or as a map drawn by the shared
 * MapPanel singleton, toggled by starting and stopping its XNA framework. While the page is the
 * navigation target, NavigateToComponentRegister turns off other map interactions (favorite hits,
 * tap hits, hold search, route editing, my-location bubble) and NavigateFromComponentUnregister
 * turns them back on; both run only for app-initiated navigation. The route comes from
 * NavigationParameter.BusRoute. LinkIndex records the segment picked from the list, and
 * m_needSetMap decides whether the next app-bar toggle calls LocateAndZoom.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Elnodor.LBS;
using Microsoft.Xna.Framework;
using Elnodor.WindowsPhone;
using Rendarix.View.Common;
using System.ComponentModel;
using System.Windows.Navigation;

namespace Rendarix.View.ValdeVex
{
    public partial class RouteBusDetailPage : PhoneApplicationPage, MapPanel.IMapPanelPage
    {
        public RouteBusDetailPage()
        {
            InitializeComponent();
            DisplayButton.Click += ApplicationBarIconButton_Click;
			TurnBackMenuItem.Click += TurnBackButtonClick;
			ApplicationBar.Buttons.Add(DisplayButton);
			ApplicationBar.MenuItems.Add(TurnBackMenuItem);
        }
        /// <summary>
        /// Starts at -1 for a new visit and otherwise holds a zero-based segment index, one less
        /// than the clicked link's LinkIndex.
        /// </summary>
        private int LinkIndex { get; set; }

        /// <summary>
        /// Once cleared by the first app-bar toggle, LocateAndZoom is skipped until an item click
        /// sets it again.
        /// </summary>
        private bool m_needSetMap = true;
        // 显示的切换按钮
        private ApplicationBarIconButton DisplayButton = new ApplicationBarIconButton()
        {
            IconUri = new Uri("/Images/AppBar/appbar.transform.up.png", UriKind.Relative),
            Text = "切换显示",
        };
		// 快速返回菜单项
		private ApplicationBarMenuItem TurnBackMenuItem = new ApplicationBarMenuItem()
		{
			Text = "快速返回"
		};

		// 硬按键返回键单击响应函数(For WP7).
		protected override void OnBackKeyPress(CancelEventArgs e)
		{
			if (m_mapPanel.XNAPageFramework.IsRunning)
			{
				SwitchSilverlight();
				e.Cancel = true;
			}
			base.OnBackKeyPress(e);
		}

		protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            if (Elnodor.WindowsPhone.GlobalPhoneResource.IsTombBack)
            {
                NavigationServiceEx.NavigatedToMainMapPage(NavigationService);
                return;
            }

            m_mapPanel = MapPanel.GetInstance();
            // Components are registered before MapPanel.OnNavigatedTo runs, and only for
            // app-initiated navigation.
            if (e.IsNavigationInitiator)
            {
                NavigateToComponentRegister();
            }
            m_mapPanel.OnNavigatedTo(this, e);

            switch (e.NavigationMode)
            {
                case System.Windows.Navigation.NavigationMode.New:
                case System.Windows.Navigation.NavigationMode.Refresh:
                    SystemTray.ProgressIndicator = GlobalProgressIndicator.Current;
                    RouteDetailPanel.Visibility = Visibility.Visible; // 确保详情界面显示,防止快速返回按钮打开.
                    LinkIndex = -1;
                    m_viewModel = new RouteBusDetailPageViewModel(NavigationParameter.BusRoute, m_mapPanel.RouteCuspComponent);
                    DataContext = m_viewModel;
                    break;

                default:
                    // On a return with the map still running, the bus route data is reloaded;
                    // back/forward is enabled only for more than one link, so a one-link route
                    // leaves it off.
                    if (e.IsNavigationInitiator && m_mapPanel.XNAPageFramework.IsRunning)
                    {
                        m_mapPanel.BusRouteComponent.Enabled = true;
                        m_mapPanel.BusRouteComponent.SetData(NavigationParameter.BusRoute);
                        m_mapPanel.BackForwardComponent.Enabled = (NavigationParameter.BusRoute.Links.Length > 1);
                    }
                    break;
            }
            base.OnNavigatedTo(e);
        }
        protected override void OnNavigatedFrom(System.Windows.Navigation.NavigationEventArgs e)
        {
			if (Elnodor.WindowsPhone.GlobalPhoneResource.IsTombBack)
			{
			    Elnodor.WindowsPhone.GlobalPhoneResource.IsTombBack = false;
			    return;
			}

            m_mapPanel.OnNavigatedFrom(e);

            if (e.IsNavigationInitiator)
            {
                NavigateFromComponentUnregister();
            }
            base.OnNavigatedFrom(e);
        }

        // 公交换乘方案方案列表中的项单击响应.
        private void OnBusDetailItemClick(object sender, System.Windows.Input.GestureEventArgs e)
        {
            if (m_mapPanel.XNAPageFramework.IsRunning)
            {
                SwitchSilverlight();
                return;
            }
            ShowViewPage();
            m_mapPanel.BackForwardComponent.Enabled = true;
            // The sender is the list TextBlock, whose DataContext is a WalkOrBusLink; a link with
            // LinkIndex 3 gives LinkIndex 2.
            LinkIndex = ((sender as TextBlock).DataContext as WalkOrBusLink).LinkIndex - 1;
            m_mapPanel.BusRouteComponent.SetData(m_viewModel.BusRoute);
            m_mapPanel.BusRouteComponent.SetSelectedLink(0, LinkIndex, true, true);
            m_mapPanel.XNAPageFramework.Run();
            // Setting the flag again means the next app-bar toggle calls LocateAndZoom instead of
            // keeping the view of the selected segment.
            m_needSetMap = true;
        }

        // 切换视图的响应函数.
        private void ApplicationBarIconButton_Click(object sender, EventArgs e)
        {
            if (m_mapPanel.XNAPageFramework.IsRunning)
            {
                SwitchSilverlight();
                return;
            }
            ShowViewPage();
            m_mapPanel.BusRouteComponent.Enabled = true;
            m_mapPanel.BusRouteComponent.SetData(NavigationParameter.BusRoute);
            // Only the first toggle after a new visit or an item click calls LocateAndZoom.
            if (m_needSetMap)
            {
                m_needSetMap = false;
                m_mapPanel.BusRouteComponent.LocateAndZoom();
            }
            m_mapPanel.BackForwardComponent.Enabled = (NavigationParameter.BusRoute.Links.Length > 1);
            m_mapPanel.XNAPageFramework.Run();
        }

        // 切换为Silverlight地图视图.
        private void SwitchSilverlight()
        {
            ViewTextBlock.Visibility = Visibility.Collapsed;
            BorderCanvas.Visibility = Visibility.Collapsed;
            RouteDetailPanel.Visibility = Visibility.Visible;
            DisplayButton.IconUri = new Uri("/Images/AppBar/appbar.transform.up.png", UriKind.Relative);
            m_mapPanel.XNAPageFramework.AsyncStop(() =>
            {
            });
        }

		// 显示视图.
		private void ShowViewPage()
		{
			RouteDetailPanel.Visibility = Visibility.Collapsed;
			ViewTextBlock.Visibility = Visibility.Visible;
			BorderCanvas.Visibility = Visibility.Visible;
			DisplayButton.IconUri = new Uri("/Images/AppBar/appbar.transform.down.png", UriKind.Relative);
		}

        // 页面导航后自管理的组件注册(NavigateFromComponentUnregister中所'注销'的内容).
        private void NavigateToComponentRegister()
        {
            m_mapPanel.BusRouteComponent.Enabled = true;
            m_mapPanel.FavoriteComponent.HitEnabled = false;
            m_mapPanel.ViewComponent.TapHitEnabled = false;
            m_mapPanel.HoldSearchComponent.Enabled = false;
            m_mapPanel.RouteCuspComponent.SetEditable(false);

            // Unlike the other settings here, ReserveRoute is not reset in
            // NavigateFromComponentUnregister.
            NavigationParameter.ReserveRoute = true;
            m_mapPanel.MyLocationBubbleComponent.Enabled = false;
        }

        // 页面跳转后需自管理的组件注销(NavigateToComponentRegister中所'注册'的内容).
        private void NavigateFromComponentUnregister()
        {
            m_mapPanel.BusRouteComponent.Enabled = false;
            m_mapPanel.BackForwardComponent.Enabled = false;
            m_mapPanel.ViewComponent.TapHitEnabled = true;
            m_mapPanel.FavoriteComponent.HitEnabled = true;
            m_mapPanel.HoldSearchComponent.Enabled = true;
            m_mapPanel.RouteCuspComponent.SetEditable(true);
            m_mapPanel.MyLocationBubbleComponent.Enabled = true;
        }

		// 快速返回单击响应函数.
		private void TurnBackButtonClick(object sender, EventArgs e)
		{
			m_mapPanel.BubbleComponent.BreakCurrentBubble();
			// The saved route search state and both route ends are cleared before returning to the
			// main map page.
			NavigationParameter.RouteSearchPageState = null;
			m_mapPanel.RouteCuspComponent.ClearSourceAndDest();
			NavigationServiceEx.NavigatedToMainMapPage(NavigationService);
		}

		#region MapPanel.IMapPanelPage成员
		PhoneApplicationPage MapPanel.IMapPanelPage.Page
		{
			get { return this; }
		}
		Panel MapPanel.IMapPanelPage.LayoutRoot
		{
			get { return LayoutRoot; }
		}
		bool MapPanel.IMapPanelPage.AutoModifyApplication
		{
			get { return true; }
		}
		bool MapPanel.IMapPanelPage.AutoModifySystemtray
		{
			get { return true; }
		}
		bool MapPanel.IMapPanelPage.LastXNARunState
		{ get; set; }
		TextBlock MapPanel.IMapPanelPage.ViewTextBlock
		{
			get { return ViewTextBlock; }
		}
		Border MapPanel.IMapPanelPage.OutsideBorder
		{
			get { return OutsideBorder; }
		}
		Border MapPanel.IMapPanelPage.InsideBorder
		{
			get { return InsideBorder; }
		}
		TextBlock MapPanel.IMapPanelPage.BorderTextBlock
		{
			get { return BorderTextBlock; }
		}
		#endregion

		private MapPanel m_mapPanel;
		private RouteBusDetailPageViewModel m_viewModel;

    }
}
