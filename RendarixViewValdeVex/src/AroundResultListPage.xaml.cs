/*
 * Shows the results of a search around a location in two modes: as a list inside DetailPivot, and
 * as markers on a shared map panel whose XNA framework renders the map. The results, their header
 * and the view model come from NavigationParameter when the page is opened as New or Refresh. The
 * app-bar button and the back key switch between the modes: a running XNA framework means the map
 * is showing, and SwitchSilverlight returns to the list. The m_needSetMap flag decides whether the
 * map re-locates and zooms the next time it opens. POI component handlers are attached in
 * OnNavigatedTo and detached in OnNavigatedFrom, because the map panel is a single instance shared
 * across pages.
 */
namespace Rendarix.View.ValdeVex
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Navigation;
    using System.Windows.Resources;
    using Rendarix.View.Common;
    using Microsoft.Phone.Controls;
    using Microsoft.Phone.Shell;
    using Elnodor.LBS;
    using Elnodor.WindowsPhone;

    /// <summary>
    /// 周边POI搜索列表界面
    /// </summary>
    public partial class AroundResultListPage : PhoneApplicationPage, MapPanel.IMapPanelPage
    {
        /// <summary>
        /// 显示周边地图按钮.
        /// </summary>
        private ApplicationBarIconButton DisplayButton = new ApplicationBarIconButton 
        {
            IconUri = new Uri(@"/Images/AppBar/appbar.transform.up.png",UriKind.RelativeOrAbsolute),
            Text = "切换显示"
        };

        /// <summary>
        /// 快速返回菜单
        /// </summary>
        private ApplicationBarMenuItem TurnBackMenuItem = new ApplicationBarMenuItem 
        {
            Text = "快速返回"
        };

        /// <summary>
        /// POI面板.
        /// </summary>
        private MapPanel m_mapPanel;


        /// <summary>
        /// 周边ViewModel实例.
        /// </summary>
        private AroundFuncViewModel m_viewModel;

        /// <summary>
        /// 抬头内容
        /// </summary>
        private string m_header;

        /// <summary>
        /// 是否允许切换地图时重置POIComponent.
        /// </summary>
        private bool m_needSetMap = true;



        /// <summary>
        /// 初始化AroundResultListPage类的实例.
        /// </summary>
        public AroundResultListPage()
        {
            // The menu item and button are wired and added in code after InitializeComponent, next
            // to any items the page's application bar already has.
            InitializeComponent();
            TurnBackMenuItem .Click +=new EventHandler(TurnBackButtonClick);
            this.ApplicationBar.MenuItems.Add(TurnBackMenuItem);
            DisplayButton.Click += new EventHandler(ApplicationBarIconButton_Click);
            this.ApplicationBar.Buttons.Add(DisplayButton);
        }

        /// <summary>
        /// 切换显示图层
        /// </summary>
        /// <param name="sender">事件触发者.</param>
        /// <param name="e">传递参数.</param>
        private void ApplicationBarIconButton_Click(object sender, EventArgs e)
        {
            // A running XNA framework means the map is on screen, so the button switches back to
            // the list; otherwise it builds and shows the map view.
            if (m_mapPanel.XNAPageFramework.IsRunning)
            {
                SwitchSilverlight();
            }
            else
            {
                DetailPivot.Visibility = Visibility.Collapsed;
                ViewTextBlock.Visibility = Visibility.Visible;
                BorderCanvas.Visibility = Visibility.Visible;
                DisplayButton.IconUri = new Uri(@"/Images/AppBar/appbar.transform.down.png", UriKind.RelativeOrAbsolute);
                // Hands the map the whole current result set, with the shared
                // NavigationParameter.POI as the second argument.
                m_mapPanel.POIComponent.SetDisplayPOICollection(m_viewModel.Poies, NavigationParameter.POI);
                // Stepping back and forward needs at least two results: with 1 result it is
                // disabled, with 2 or more it is enabled.
                m_mapPanel.BackForwardComponent.Enabled = m_viewModel.Poies.Count > 1;

                // The map locates and zooms only the first time after the result set changes.
                // Clearing the flag stops later toggles from re-centering it, until another
                // request or a list-item tap sets the flag again.
                if (m_needSetMap)
                {
                    m_needSetMap = false;
                    m_mapPanel.POIComponent.LocateAndZoom();
                }

                // Rendering starts only after the components have their POIs and enabled state.
                m_mapPanel.XNAPageFramework.Run();
            }
        }


        /// <summary>
        /// 切换显示区域为图层
        /// </summary>
        private void SwitchSilverlight()
        {
            // Hides the map overlays, shows the list and resets the button icon to the "up" image.
            // The XNA stop is asynchronous with an empty callback, so nothing here waits for it to
            // finish.
            ViewTextBlock.Visibility = Visibility.Collapsed;
            BorderCanvas.Visibility = Visibility.Collapsed;
            DetailPivot.Visibility = Visibility.Visible;
            DisplayButton.IconUri = new Uri(@"/Images/AppBar/appbar.transform.up.png", UriKind.RelativeOrAbsolute);
            m_mapPanel.XNAPageFramework.AsyncStop(() =>
            {
            });
        }


        /// <summary>
        /// 跳转回main页面.
        /// </summary>
        /// <param name="sender">事件触发者.</param>
        /// <param name="e">传递参数.</param>
        private void TurnBackButtonClick(object sender, EventArgs e)
        {
            // Clear the Around path
            this.m_mapPanel.BubbleComponent.BreakCurrentBubble();
            // The shared map panel's bubble and route endpoints are cleared before leaving, so the
            // main map page does not show this search's state.
            this.m_mapPanel.RouteCuspComponent.ClearSourceAndDest();

            // The view model is aborted, disposed and set to null. OnNavigatedFrom then skips its
            // Abort call through the null check.
            this.m_viewModel.Abort();
            this.m_viewModel.Dispose();
            this.m_viewModel = null;

            NavigationServiceEx.NavigatedToMainMapPage(NavigationService);
        }

        /// <summary>
        /// A tap on a marker's right button forwards that POI to SetDestinationPoint.
        /// </summary>
        private void OnPOIFlagComponentPOIRightButtonHitted(object sender, POIHittedEventArgs e)
        {
            this.SetDestinationPoint(e.POI);
        }

        private void OnPOIHitted(object sender, POIHittedEventArgs e)
        {
            // The tapped POI is stored in the shared NavigationParameter.POI before navigating to
            // the detail page.
            NavigationParameter.POI = e.POI;
            NavigationServiceEx.NavigatedToPOIDetailPage(NavigationService);
        }

        private void SetDestinationPoint(POI poi)
        {
        }

        /// <summary>
        /// 搜索结束，隐藏ProgressIndicator
        /// </summary>
        private void OnLoadingDataCompleted()
        {
            // The request callbacks may arrive off the UI thread, so the indicator update is
            // marshalled through the Dispatcher. Each call balances the Increment made in
            // OnAroundMoreInfoButtonClick.
            this.Dispatcher.BeginInvoke(() =>
            {
                // Decrement
                GlobalProgressIndicator.Decrement();
            });
        }

        /// <summary>
        /// 搜索失败，隐藏ProgressIndicator
        /// </summary>
        /// <param name="sender">参数<see cref="RequestExceptionEventArgs"/>.<see cref="RequestExceptionEventArgs.Sender"/></param>
        /// <param name="e">参数<see cref="RequestExceptionEventArgs"/>.</param>
        private void OnLoadingDataFailed(object sender, RequestExceptionEventArgs e)
        {
            this.Dispatcher.BeginInvoke(() =>
            {
                GlobalProgressIndicator.Decrement();
                // A canceled request, such as one stopped by Abort, still releases the indicator
                // but shows no message.
                if (e.Message != RequestExceptionMessage.Canceled)
                {
                    this.RequestFailureMessageBar.ShowMessage(e.Message);
                }
            });
        }

        private void NavigateToComponentRegister()
        {
            // FLAG POI.
            this.m_mapPanel.POIComponent.Enabled = true;
            // These subscriptions are paired with the removals in NavigateFromComponentUnregister.
            // Because the map panel is shared, a handler left attached would keep calling this
            // page after it is gone.
            this.m_mapPanel.POIComponent.POIHitted += this.OnPOIHitted;
            this.m_mapPanel.POIComponent.POIRightButtonHitted += this.OnPOIFlagComponentPOIRightButtonHitted;
        }

        private void NavigateFromComponentUnregister()
        {
            // FLAG POI.
            this.m_mapPanel.POIComponent.Enabled = false;
            // BackForwardComponent is also disabled on leaving, since the map view enabled it
            // according to the result count.
            this.m_mapPanel.BackForwardComponent.Enabled = false;
            this.m_mapPanel.POIComponent.POIHitted -= this.OnPOIHitted;
            this.m_mapPanel.POIComponent.POIRightButtonHitted -= this.OnPOIFlagComponentPOIRightButtonHitted;
        }

        #region override
        /// <summary>
        /// 响应硬件按钮后退事件
        /// </summary>
        /// <param name="e">事件响应参数。</param>
        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            // While the map is showing, the back key returns to the list and cancels the
            // navigation. When the list is showing, the back key leaves the page as usual.
            if (this.m_mapPanel.XNAPageFramework.IsRunning)
            {
                SwitchSilverlight();

                e.Cancel = true;
            }

            // Default to the base class implementation
            base.OnBackKeyPress(e);
        }

        /// <summary>
        /// Navigated事件
        /// </summary>
        /// <param name="e">事件响应参数。</param>
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            // When GlobalPhoneResource.IsTombBack is set, the page redirects to MainPage without
            // touching the map panel. The OnNavigatedFrom call caused by that redirect clears the
            // flag and returns early.
            if (GlobalPhoneResource.IsTombBack)
            {
                NavigationService.Navigate(new Uri(@"/MainPage.xaml", UriKind.RelativeOrAbsolute));
                return;
            }

            // The shared map panel is fetched again on every arrival rather than kept across
            // visits.
            this.m_mapPanel = MapPanel.GetInstance();
            // Setup runs only for navigations started within the application.
            if (e.IsNavigationInitiator)
            {
                m_mapPanel.OnNavigatedTo(this, e);
                switch (e.NavigationMode)
                {
                    // Only a new or refreshed visit reloads the header and view model from
                    // NavigationParameter. A Back arrival keeps the existing fields and the view
                    // the page had.
                    case NavigationMode.New:
                    case NavigationMode.Refresh:
                        {
                            // 设置MessageBrix的ProgressIndicator
                            SystemTray.ProgressIndicator = GlobalProgressIndicator.Current;

                            // Set Header
                            this.m_header = NavigationParameter.AroundResultHeader;

                            // 获得ViewModel
                            this.m_viewModel = NavigationParameter.AroundResultDetail;
                            this.DataContext = this.m_viewModel;
                            this.DetailPivot.Title = this.m_header;
                            // A fresh visit always starts in list mode, and the map is stopped.
                            SwitchSilverlight();
                             break;
                        }
                }

                // Handlers are registered on every in-app arrival, including Back, because every
                // in-app departure removes them.
                this.NavigateToComponentRegister();
            }

            base.OnNavigatedTo(e);
        }

        /// <summary>
        /// 在跳出该页面时调用.
        /// </summary>
        /// <param name="e">传递参数.</param>
        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            if (GlobalPhoneResource.IsTombBack)
            {
                GlobalPhoneResource.IsTombBack = false;
                return;
            }

            if (e.IsNavigationInitiator)
            {
                switch (e.NavigationMode)
                {
                    case NavigationMode.Back:

                        // The null check covers TurnBackButtonClick, which has already aborted,
                        // disposed and cleared the view model.
                        if (m_viewModel != null)
                            {
                                // Cancel AroundResultCollection search.
                                m_viewModel.Abort();
                            }
                        break;
                }

                // The map panel is notified of the departure before this page's component handlers
                // are detached.
                this.m_mapPanel.OnNavigatedFrom(e);

                this.NavigateFromComponentUnregister();
            }

            base.OnNavigatedFrom(e);
        }
        #endregion
        /// <summary>
        /// 点击“更多结果”按钮
        /// </summary>
        /// <param name="sender">事件触发者.</param>
        /// <param name="e">传递参数.</param>
        private void OnAroundMoreInfoButtonClick(object sender, System.Windows.Input.GestureEventArgs e)
        {
            // Each Increment is matched by one Decrement, in either OnLoadingDataCompleted or
            // OnLoadingDataFailed.
            GlobalProgressIndicator.Increment();

            this.m_viewModel.ContinueRequest(this.OnLoadingDataCompleted, this.OnLoadingDataFailed);

            // New results may fall outside the current view, so the next map display locates and
            // zooms again.
            m_needSetMap = true;
        }

        /// <summary>
        /// 点击Grid中的按钮
        /// </summary>
        /// <param name="sender">事件触发者.</param>
        /// <param name="e">传递参数.</param>
        private void OnAroundListBoxItemClick(object sender, System.Windows.Input.GestureEventArgs e)
        {
            // This relies on the tapped Grid's DataContext being a POIForUI wrapper.
            POI poi = ((sender as Grid).DataContext as POIForUI).Poi;
            // A list tap opens the map directly with this POI's popup. Setting m_needSetMap makes
            // a later toggle through the app-bar button re-locate over the whole set.
            this.DetailPivot.Visibility = Visibility.Collapsed;
            this.ViewTextBlock.Visibility = Visibility.Visible;
            DisplayButton.IconUri = new Uri(@"/Images/AppBar/appbar.transform.down.png", UriKind.RelativeOrAbsolute);
            m_needSetMap = true;
            m_mapPanel.POIComponent.SetDisplayPOICollection(m_viewModel.Poies, NavigationParameter.POI);
            m_mapPanel.POIComponent.Enabled = true;
            m_mapPanel.POIComponent.Popup(poi, true);
            m_mapPanel.BackForwardComponent.Enabled = m_viewModel.Poies.Count>1;
            
           m_mapPanel.XNAPageFramework.Run();
        }

        #region IMapPanelPage
        /// <summary>
        /// These explicit interface members give MapPanel this page and the named elements it
        /// attaches to or updates.
        /// </summary>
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
        {
            // An auto-property stores the run state MapPanel records for this page.
            get;
            set;
        }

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
    }
}
