/*
 * Shows the results of a name search either as a pivot list or on the shared map panel, and one
 * application bar button toggles between the two. OnNavigatedTo gets the MapPanel instance and, on
 * New or Forward navigation, takes the header and NameSearchViewModel from NavigationParameter and
 * binds the list to that view model. Switching to the map pushes the view model's Poies into the
 * panel's POIComponent and runs the XNA framework. OnNavigatedTo and OnNavigatedFrom pair the
 * POIHitted subscription, and a map hit or a list tap passes its POI on through
 * NavigationParameter. The Back key first returns from the map to the list.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Rendarix.View.Common;
using Microsoft.Phone.Shell;

using Elnodor.LBS;
using System.Windows.Navigation;
using System.ComponentModel;
using static Rendarix.View.ValdeVex.MapPanel;
using Elnodor.WindowsPhone;

namespace Rendarix.View.ValdeVex
{
    public partial class NameResultListPage : PhoneApplicationPage, IMapPanelPage
    {
        #region 域

        #region 底层

        /// <summary>
        /// Assigned in OnNavigatedTo on every arrival; the handlers below dereference it, so they
        /// rely on that having run.
        /// </summary>
        private MapPanel m_mapPanel;

        /// <summary>
        /// 透视ViewModel
        /// </summary>
        private NameSearchViewModel m_viewModel;

        /// <summary>
        /// 列表标题
        /// </summary>
        private string m_header;

        /// <summary>
        /// 切换为XNA显示按钮
        /// </summary>
        private ApplicationBarIconButton DisplayButton = new ApplicationBarIconButton
        {
            IconUri = new Uri("/Images/AppBar/appbar.transform.up.png", UriKind.Relative),
            Text = "切换显示"
        };
        
        /// <summary>
        /// 退回主界面菜单项
        /// </summary>
        private ApplicationBarMenuItem TurnBackMenuItem = new ApplicationBarMenuItem
        {
            Text = "快速返回"
        };
        #endregion

        #region 逻辑

        /// <summary>
        /// 是否需要设置地图
        /// </summary>
        bool m_needSetMap = true;

        #endregion

        #endregion

        #region 构造

        /// <summary>
        /// The button and menu item are fields whose Click handlers are attached once here, so they
        /// stay wired for the page's lifetime whatever the navigation.
        /// </summary>
        public NameResultListPage()
        {
            InitializeComponent();

            //设置菜单子项部分
            TurnBackMenuItem.Click += TurnBackButtonClick;
            ApplicationBar.MenuItems.Add(TurnBackMenuItem);

            //设置按钮部分
            DisplayButton.Click += ApplicationBarIconButton_Click;
            ApplicationBar.Buttons.Add(DisplayButton);            
        }

        /// <summary>
        /// 显示地图按钮事件
        /// </summary>
        /// <param name="sender">发生对象</param>
        /// <param name="e">附加信息</param>
        private void ApplicationBarIconButton_Click(object sender, EventArgs e)
        {
            // One button toggles both ways: a running XNA framework means the map is showing, so
            // the press returns to the list instead.
            if (m_mapPanel.XNAPageFramework.IsRunning)
            {
                SwitchSilverlight();
                return;
            }

            //使可视
            SearchPivot.Visibility = System.Windows.Visibility.Collapsed;
            ViewTextBlock.Visibility = System.Windows.Visibility.Visible;
            BorderCanvas.Visibility = System.Windows.Visibility.Visible;

            // The down icon marks map mode; SwitchSilverlight sets the up icon back.
            DisplayButton.IconUri = new Uri("/Images/AppBar/appbar.transform.down.png", UriKind.Relative);

            //设置POI
            m_mapPanel.POIComponent.SetDisplayPOICollection(m_viewModel.Poies, POISearchType.名称搜索, m_header);
            // Back/forward is enabled only with several POIs: one result leaves it disabled, two
            // or more enable it.
            m_mapPanel.BackForwardComponent.Enabled = m_viewModel.Poies.Count > 1;

            // LocateAndZoom runs only on the first switch after the flag is set, not on every
            // list/map toggle; a list item tap sets the flag again.
            if (m_needSetMap)
            {
                m_needSetMap = false;
                m_mapPanel.POIComponent.LocateAndZoom();
            }

            // Run comes last, after the POIs and the back/forward state are in place.
            m_mapPanel.XNAPageFramework.Run();
        }

        /// <summary>
        /// 切换为Silverlight界面
        /// </summary>
        private void SwitchSilverlight()
        {
            ViewTextBlock.Visibility = System.Windows.Visibility.Collapsed;
            BorderCanvas.Visibility = System.Windows.Visibility.Collapsed;
            SearchPivot.Visibility = System.Windows.Visibility.Visible;

            DisplayButton.IconUri = new Uri("/Images/AppBar/appbar.transform.up.png", UriKind.Relative);
            // The empty callback means nothing waits for the stop to finish; the list is already
            // visible by then.
            m_mapPanel.XNAPageFramework.AsyncStop(() => { });
        }

        /// <summary>
        /// 快速返回菜单项点击事件
        /// </summary>
        /// <param name="sender">发生对象</param>
        /// <param name="e">附加信息</param>
        private void TurnBackButtonClick(object sender, EventArgs e)
        {
            // Closes any open bubble and aborts a pending request before Dispose, then clears the
            // field so the null check in OnNavigatedFrom skips the disposed view model.
            m_mapPanel.BubbleComponent.BreakCurrentBubble();
            m_viewModel.Abort();
            m_viewModel.Dispose();
            m_viewModel = null;
            NavigationServiceEx.NavigatedToMainMapPage(this.NavigationService);
        }

        /// <summary>
        /// 导航至当前页面后注册组件状态
        /// </summary>
        private void NavigateToComponentRegister()
        {
            m_mapPanel.POIComponent.Enabled = true;
            // Each registration must be matched by NavigateFromComponentUnregister; attaching
            // twice would run OnPOIHitted twice per hit.
            m_mapPanel.POIComponent.POIHitted += OnPOIHitted;
        }

        /// <summary>
        /// 导航自当前页面后注销组件状态
        /// </summary>
        private void NavigateFromComponentUnregister()
        {
            m_mapPanel.POIComponent.Enabled = false;
            // Also disables back/forward, which this page turns on when it shows several POIs.
            m_mapPanel.BackForwardComponent.Enabled = false;
            m_mapPanel.POIComponent.POIHitted -= OnPOIHitted;
        }

        /// <summary>
        /// 地图POI命中
        /// </summary>
        /// <param name="sender">发生对象</param>
        /// <param name="e">附加信息</param>
        private void OnPOIHitted(object sender, POIHittedEventArgs e)
        {
            // The hit POI reaches the detail page through NavigationParameter, which has to be set
            // before navigating.
            NavigationParameter.POI = e.POI;
            NavigationServiceEx.NavigatedToPOIDetailPage(NavigationService);
        }

        #region 加载和请求POI结果

        /// <summary>
        /// 加载数据完成
        /// </summary>
        private void OnLoadingDataCompleted()
        {
            // Request callbacks are marshalled to the UI thread; this Decrement balances the
            // Increment in OnPOIResultMoreInfoButtonClick.
            Dispatcher.BeginInvoke(() =>
            {
                GlobalProgressIndicator.Decrement();
            });
        }

        /// <summary>
        /// 加载数据失败
        /// </summary>
        /// <param name="sender">发生对象</param>
        /// <param name="e">附加信息</param>
        private void OnLoadingDataFailed(object sender, RequestExceptionEventArgs e)
        {
            Dispatcher.BeginInvoke(() =>
            {
                GlobalProgressIndicator.Decrement();
                // A cancellation, as caused by Abort, only decrements the indicator; any other
                // failure is shown in the message bar.
                if (e.Message != RequestExceptionMessage.Canceled)
                {
                    RequestFailureMessageBar.ShowMessage(e.Message);
                }
            });
        }
        #endregion

        #endregion

        #region 重写

        /// <summary>
        /// 处理后退按钮，当后退按钮被按下时调用(导航至目标页面时执行)
        /// </summary>
        /// <param name="e">取消标记</param>
        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            // While the map is showing, Back only returns to the list and cancels the page
            // navigation; otherwise Back proceeds normally.
            if (m_mapPanel.XNAPageFramework.IsRunning)
            {
                SwitchSilverlight();
                //设置取消
                e.Cancel = true;
            }
            
            base.OnBackKeyPress(e);
        }

        /// <summary>
        /// 当正在显示此应用程序页时，从其他页导航到此页面时发生(执行OnNavigatedTo)
        /// </summary>
        /// <param name="e">发送的导航对象的Uri</param>
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            // After a tombstone restore the page redirects to MainPage and skips all setup,
            // leaving m_mapPanel unset; OnNavigatedFrom checks the same flag first for that
            // reason.
            if (GlobalPhoneResource.IsTombBack)
            {
                NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
                return;
            }

            m_mapPanel = MapPanel.GetInstance();
            // The shared panel is attached to this page on every arrival, including Back.
            m_mapPanel.OnNavigatedTo(this, e);

            // The first callback shows the system tray and sets the message bar to 480 wide; the
            // second hides the tray and sets it to 800.
            PageOrientationManager.SyncOrientation(this,
                () =>
                {
                    SystemTray.IsVisible = true;
                    RequestFailureMessageBar.Width = 480;
                },
                () =>
                {
                    SystemTray.IsVisible = false;
                    RequestFailureMessageBar.Width = 800;
                });

            // State is set up only when this app started the navigation.
            if (e.IsNavigationInitiator)
            {
                switch (e.NavigationMode)
                {
                    // A fresh arrival takes the header and view model from NavigationParameter,
                    // binds the list to them and starts in list mode.
                    case NavigationMode.New:
                    case NavigationMode.Forward:
                        SystemTray.ProgressIndicator = GlobalProgressIndicator.Current;
                        m_header = NavigationParameter.NameResultHeader;
                        m_viewModel = NavigationParameter.NameResultDetail;
                        DataContext = m_viewModel;

                        SearchPivot.Title = m_header;
                        SwitchSilverlight();

                        break;
                    case NavigationMode.Back:
                        // Coming back while the map is still running re-pushes this page's POIs
                        // and back/forward state into the shared POIComponent.
                        if (m_mapPanel.XNAPageFramework.IsRunning)
                        {
                            m_mapPanel.POIComponent.SetDisplayPOICollection(m_viewModel.Poies, POISearchType.名称搜索, m_header);
                            m_mapPanel.BackForwardComponent.Enabled = m_viewModel.Poies.Count > 1;
                        }

                        break;
                    default:
                        break;
                }

                // Reached for every mode, so the POIHitted handler is re-attached on each arrival
                // and removed again in OnNavigatedFrom.
                NavigateToComponentRegister();
            }

            base.OnNavigatedTo(e);
        }

        /// <summary>
        /// 当正在显示此应用程序页时，从此页导航到其他页面时发生(执行OnNavigatedFrom)
        /// </summary>
        /// <param name="e">发送的导航对象的Uri</param>
        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            if (GlobalPhoneResource.IsTombBack)
            {
                // The flag is consumed here, so only the first navigation away after a restore is
                // skipped.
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
                    case NavigationMode.Forward:
                        break;
                    case NavigationMode.Back:
                        {
                            // m_viewModel is null here if TurnBackButtonClick already disposed it.
                            if (m_viewModel != null)
                            {
                                m_viewModel.Abort();
                            }

                            // Leaving by Back aborts pending loads and closes the bubble; New and
                            // Forward leave both alone, so a later return still has them.
                            m_mapPanel.BubbleComponent.BreakCurrentBubble();
                        }
                        break;
                    default:
                        break;
                }

                // Unregister runs for every initiated navigation away, mirroring
                // NavigateToComponentRegister.
                NavigateFromComponentUnregister();
            }

            base.OnNavigatedFrom(e);
        }

        /// <summary>
        /// 结果列表选中子项
        /// </summary>
        /// <param name="sender">发生对象</param>
        /// <param name="e">附加信息</param>
        private void OnResultListBoxItemClick(object sender, System.Windows.Input.GestureEventArgs e)
        {
            // The tapped Grid's DataContext must be a POIForUI; its Poi is cast to POI and stored
            // for the map popup and later navigation.
            NavigationParameter.POI = (POI)((sender as Grid).DataContext as POIForUI).Poi;

            DisplayButton.IconUri = new Uri("/Images/AppBar/appbar.transform.down.png", UriKind.Relative);

            //使可视
            SearchPivot.Visibility = System.Windows.Visibility.Collapsed;
            ViewTextBlock.Visibility = System.Windows.Visibility.Visible;
            BorderCanvas.Visibility = System.Windows.Visibility.Visible;
            DisplayButton.IconUri = new Uri("/Images/AppBar/appbar.transform.down.png", UriKind.Relative);

            //设置POI
            m_needSetMap = true;
            // This overload receives the tapped POI, which is then popped up; m_needSetMap was set
            // so that a later toggle through the button runs LocateAndZoom again.
            m_mapPanel.POIComponent.SetDisplayPOICollection(m_viewModel.Poies, NavigationParameter.POI);
            m_mapPanel.POIComponent.Popup(NavigationParameter.POI, true);
            m_mapPanel.BackForwardComponent.Enabled = m_viewModel.Poies.Count > 1;
            m_mapPanel.XNAPageFramework.Run();
        }

        /// <summary>
        /// 加载更多搜索结果点击按钮
        /// </summary>
        /// <param name="sender">发生对象</param>
        /// <param name="e">附加信息</param>
        private void OnPOIResultMoreInfoButtonClick(object sender, System.Windows.Input.GestureEventArgs e)
        {
            // Each Increment expects one Decrement, from either OnLoadingDataCompleted or
            // OnLoadingDataFailed.
            GlobalProgressIndicator.Increment();
            m_viewModel.ContinueRequest(OnLoadingDataCompleted, OnLoadingDataFailed);
        }

        #endregion

        #region IMapPanelPage 成员

        /// <summary>
        /// The explicit IMapPanelPage members hand MapPanel this page and its layout elements;
        /// AutoModifyApplication and AutoModifySystemtray both return true.
        /// </summary>
        Microsoft.Phone.Controls.PhoneApplicationPage IMapPanelPage.Page
        {
            get { return this; }
        }

        System.Windows.Controls.Panel IMapPanelPage.LayoutRoot
        {
            get { return this.LayoutRoot; }
        }


        bool IMapPanelPage.AutoModifyApplication
        {
            get { return true; }
        }


        bool IMapPanelPage.AutoModifySystemtray
        {
            get { return true; }
        }


        /// <summary>
        /// A plain stored value; the page itself never reads or writes it.
        /// </summary>
        bool IMapPanelPage.LastXNARunState { get; set; }

        System.Windows.Controls.TextBlock IMapPanelPage.ViewTextBlock
        {
            get { return this.ViewTextBlock; }
        }

        System.Windows.Controls.Border IMapPanelPage.OutsideBorder
        {
            get { return this.OutsideBorder; }
        }

        System.Windows.Controls.Border IMapPanelPage.InsideBorder
        {
            get { return this.InsideBorder; }
        }

        System.Windows.Controls.TextBlock IMapPanelPage.BorderTextBlock
        {
            get { return this.BorderTextBlock; }
        }

        #endregion
    }
}
