/*
 * Lets the user set a start and end point, choose walking, bus or car routing, and view the
 * results either as a Silverlight list or drawn on the shared XNA map. On in-app navigation in, it
 * takes the singleton MapPanel and switches its components into a read-only route-display mode,
 * and it undoes this on navigation out. The start and end points live in the panel's
 * RouteCuspComponent. Query results live in a RouteSearchPageViewModel, whose callbacks marshal
 * back through the Dispatcher to fill ResultListBox. The chosen mode, the saved view model and the
 * ReserveRoute flag sit in the static NavigationParameter, so results survive trips to the point
 * picker and the detail pages.
 */
using System;
using Elnodor.LBS;
using System.Windows;
using System.Windows.Input;
using Elnodor.WindowsPhone;
using Microsoft.Phone.Tasks;
using System.Windows.Media;
using Rendarix.View.Common;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows.Threading;
using Microsoft.Phone.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Shell;
using System.Windows.Media.Animation;
using Microsoft.Phone.Net.NetworkInformation;
using Microsoft.Xna.Framework;
namespace Rendarix.View.ValdeVex
{


    public partial class RouteResultPage : MapPanel.IMapPanelPage
    {


        #region 路线界面面板高度
        /// <summary>
        /// Popup height when only the "pick from map" option is shown, which is the case when GPS
        /// is off.
        /// </summary>
        private const int DEFAULT_HEIGHT = 90;//默认情况
        /// <summary>
        /// 90 * 2 = 180, used by SetGPSItem when GPS is on and the extra "my location" item is
        /// visible.
        /// </summary>
        private const int ONEMORE_HEIGHT = DEFAULT_HEIGHT * 2;//公交查询特殊需要加大弹窗长度
        /// <summary>
        /// Fixed scroll-viewer height used only in bus mode, together with a visible scroll bar.
        /// Walk and car modes use double.NaN (auto height) with scrolling disabled.
        /// </summary>
        private const int RESULT_LIST_HEIGHT = 380;//公交查询特殊需要加大路线推荐视图长度 
        #endregion


        #region 非状态维护数据
        /// <summary>
        /// Records which text box opened the picker. PopupOpen reads it for the popup's placement,
        /// OnSelectMyLocationItemClick reads it to pick the side, and it is copied to
        /// CuspSelectComponent.StartOrDest for map picking.
        /// </summary>
        private bool m_startOrEnd = true;//true--起点，false--终点
        /// <summary>
        /// Fetched in OnNavigatedTo. Nearly every method dereferences it without a check, so they
        /// depend on that navigation having run first.
        /// </summary>
        private MapPanel m_mapPanel = null;
        /// <summary>
        /// Set true after each new search and consumed once by the display button. The map
        /// therefore zooms to the route only on its first showing after a search; later toggles
        /// keep the user's view.
        /// </summary>
        private bool m_needSetMap = false;
        /// <summary>
        /// Replaced by ResetData, restored from NavigationParameter.RouteSearchPageState, and
        /// handed back to that field when the page is left by Back.
        /// </summary>
        private RouteSearchPageViewModel m_viewModel = null;
        #endregion


        #region ApplicationBarIconButton
        /// <summary>
        /// Toggles between the result list and the map. Its icon flips between the "up" and "down"
        /// images to match the view currently shown.
        /// </summary>
        ApplicationBarIconButton DisplayButton = new ApplicationBarIconButton { IconUri = new Uri("/Images/AppBar/appbar.transform.up.png", UriKind.Relative), Text = "切换显示" };
        /// <summary>
        /// Returns to the main map and clears both route points; see TurnBackButtonClick.
        /// </summary>
        ApplicationBarMenuItem TurnBackMenuItem = new ApplicationBarMenuItem { Text = "快速返回" };
        #endregion


        #region 实现IMapPanelPage接口
        /// <summary>
        /// These explicit IMapPanelPage members give MapPanel this page and its root and overlay
        /// controls, so it can host the map view inside this page.
        /// </summary>
        Microsoft.Phone.Controls.PhoneApplicationPage MapPanel.IMapPanelPage.Page
        {
            get { return this; }
        }
        System.Windows.Controls.Panel MapPanel.IMapPanelPage.LayoutRoot
        {
            get { return this.LayoutRoot; }
        }
        /// <summary>
        /// Returning true lets MapPanel change the application bar and the system tray on its own.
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
        /// Plain storage for MapPanel's XNA run state; nothing in this class reads or writes it.
        /// </summary>
        bool MapPanel.IMapPanelPage.LastXNARunState
        {
            get;
            set;
        }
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


        /// <summary>
        /// Copy of the last OnNavigatedTo's e.IsNavigationInitiator. When it is false,
        /// OnLoadingDataFailed handles a cancelled query specially once and then sets it true.
        /// </summary>
        private bool IsNavigationInitiator
        {
            get;
            set;
        }

        #region 内部调用函数
        /// <summary>
        /// 重设交通方式图标
        /// </summary>
        private void ResetRouteIcon()
        {
            // The active mode gets the white icon and the other two get grey ones.
            // VehicleType.Invaild, or any other value, falls to default and greys all three. The
            // image paths reach the buttons through DataContext.
            switch (NavigationParameter.VehicleType)
            {
                case VehicleType.Foot:
                    WalkButton.DataContext = "/Rendarix.View.ValdeVex;component/Images/Route/white_walk.png";
                    BusButton.DataContext = "/Rendarix.View.ValdeVex;component/Images/Route/gray_bus.png";
                    CarButton.DataContext = "/Rendarix.View.ValdeVex;component/Images/Route/gray_car.png";
                    break;
                case VehicleType.Bus:
                    WalkButton.DataContext = "/Rendarix.View.ValdeVex;component/Images/Route/gray_walk.png";
                    BusButton.DataContext = "/Rendarix.View.ValdeVex;component/Images/Route/white_bus.png";
                    CarButton.DataContext = "/Rendarix.View.ValdeVex;component/Images/Route/gray_car.png";
                    break;
                case VehicleType.Car:
                    WalkButton.DataContext = "/Rendarix.View.ValdeVex;component/Images/Route/gray_walk.png";
                    BusButton.DataContext = "/Rendarix.View.ValdeVex;component/Images/Route/gray_bus.png";
                    CarButton.DataContext = "/Rendarix.View.ValdeVex;component/Images/Route/white_car.png";
                    break;
                default:
                    WalkButton.DataContext = "/Rendarix.View.ValdeVex;component/Images/Route/gray_walk.png";
                    BusButton.DataContext = "/Rendarix.View.ValdeVex;component/Images/Route/gray_bus.png";
                    CarButton.DataContext = "/Rendarix.View.ValdeVex;component/Images/Route/gray_car.png";
                    break;

            }
        }


        /// <summary>
        /// 设置起终点，应用第一次进入路线查询界面时会被调用
        /// </summary>
        private void SetStartOrEndText()
        {
            // Only one side can be the GPS placeholder. The source is checked first, then the
            // destination; whichever side is GPS is refreshed with the current position, or
            // cleared when GPS is off.
            RouteCuspComponent tempComponent = m_mapPanel.RouteCuspComponent;
            Elnodor.WindowsPhone.Device.Location.LocationService temGPS = m_mapPanel.GPSComponent;


            //对起点进行判断
            if (tempComponent.GetSourceLocation() is GPSCuspLocation)
            {
                // With GPS on, the placeholder is replaced by a fresh fix. With GPS off it is
                // cleared, so an old position cannot be routed while the box shows the prompt.
                if (temGPS.GPSEnabled)
                {
                    StartPointTextBox.Text = "我的位置";
                    tempComponent.SetSource(m_mapPanel.GetICuspLocation());
                }
                else
                {
                    StartPointTextBox.Text = "设置起始点";
                    tempComponent.ClearSource();
                }
                // An empty or null name shows the prompt instead of a blank box.
                if (String.IsNullOrEmpty(tempComponent.GetDestName()))
                {
                    DestPointTextBox.Text = "设置目的地";
                }
                else
                {
                    DestPointTextBox.Text = tempComponent.GetDestName();
                }
            }
            else if (tempComponent.GetDestinationLocation() is GPSCuspLocation)
            {
                if (temGPS.GPSEnabled)
                {
                    DestPointTextBox.Text = "我的位置";
                    tempComponent.SetDestination(m_mapPanel.GetICuspLocation());
                }
                else
                {
                    DestPointTextBox.Text = "设置目的地";
                    tempComponent.ClearDest();
                }
                if (String.IsNullOrEmpty(tempComponent.GetSourceName()))
                {
                    StartPointTextBox.Text = "设置起始点";
                }
                else
                {
                    StartPointTextBox.Text = tempComponent.GetSourceName();
                }
            }
            else
            {
                // Neither side is GPS: an unnamed source defaults to the current position when GPS
                // is on. When GPS is off, unlike the branches above, nothing is cleared.
                if (String.IsNullOrEmpty(tempComponent.GetSourceName()))
                {
                    if (temGPS.GPSEnabled)
                    {
                        StartPointTextBox.Text = "我的位置";
                        tempComponent.SetSource(m_mapPanel.GetICuspLocation());
                    }
                    else
                    {
                        StartPointTextBox.Text = "设置起始点";
                    }
                }
                else
                {
                    StartPointTextBox.Text = tempComponent.GetSourceName();
                }
                if (String.IsNullOrEmpty(tempComponent.GetDestName()))
                {
                    DestPointTextBox.Text = "设置目的地";
                }
                else
                {
                    DestPointTextBox.Text = tempComponent.GetDestName();
                }
            }
        }

        /// <summary>
        /// 判断是否进行计算
        /// </summary>
        private bool JudgeCanRoute()
        {
            // Returns true only when both points are effective. Otherwise it shows a hint naming
            // the missing point(s) and returns false; the source-only case asks for the
            // destination, and so on.
            RouteCuspComponent routeCuspComponent = m_mapPanel.RouteCuspComponent;
            if (routeCuspComponent.GetBothEffective())
            {
                return true;
            }
            else if (routeCuspComponent.GetSourceEffective())
            {
                // Skips the hint when the bar is already open, so repeated taps do not queue
                // duplicate messages.
                if (!HintMessageBar.IsOpen)
                {
                    base.Dispatcher.BeginInvoke(() =>
                    {
                        HintMessageBar.ShowMessage("请先设置目的地再计算");
                    });
                }
            }
            else if (routeCuspComponent.GetDestEffective())
            {
                if (!HintMessageBar.IsOpen)
                {
                    base.Dispatcher.BeginInvoke(() =>
                    {
                        HintMessageBar.ShowMessage("请先设置起始点再计算");
                    });
                }
            }
            else
            {
                if (!HintMessageBar.IsOpen)
                {
                    base.Dispatcher.BeginInvoke(() =>
                    {
                        HintMessageBar.ShowMessage("请先设置起止点再计算");
                    });
                }
            }
            return false;
        }

        /// <summary>
        /// 在计算之前，准备GPS数据
        /// </summary>
        private void PrepareGPS()
        {
            //在计算前，把点设置到dataCache，用于显示点
            if (m_mapPanel.RouteCuspComponent.GetSourceLocation() is GPSCuspLocation)
            {
                // Replaces the placeholder with the latest fix right before the query, so both the
                // route and the point drawn on the map use the current position.
                m_mapPanel.RouteCuspComponent.SetSource(m_mapPanel.GetICuspLocation());
            }
            else if (m_mapPanel.RouteCuspComponent.GetDestinationLocation() is GPSCuspLocation)
            {
                m_mapPanel.RouteCuspComponent.SetDestination(m_mapPanel.GetICuspLocation());
            }
        }

        /// <summary>
        /// 将控件数据清掉
        /// </summary>
        private void ResetData()
        {
            // The old view model is disposed before it is dropped. The new one is built on the
            // panel's walk, bus and RG components and on this page's Dispatcher.
            if (m_viewModel != null)
            {
                m_viewModel.Dispose();
                m_viewModel = null;
            }
            m_viewModel = new RouteSearchPageViewModel(m_mapPanel.WalkRouteComponent, m_mapPanel.BusRouteComponent, m_mapPanel.RGComponent, base.Dispatcher);
            // Resetting to Invaild greys all icons (through ResetRouteIcon) and means the display
            // button pushes no data to the map.
            NavigationParameter.VehicleType = VehicleType.Invaild;
            base.DataContext = m_viewModel;
            ResultListBox.DataContext = null;
        }
        #endregion

        #region 选点弹窗
        private void SetSelectLocationPopup()
        {
            // Called on every popup open and on the control's Loaded event, so the "my location"
            // item follows the current GPS state.
            SetGPSItem();
        }

        /// <summary>
        /// 根据GPS状态设置“我的位置”选项
        /// </summary>
        private void SetGPSItem()
        {
            // The null guard covers calls made before OnNavigatedTo has fetched the panel, such as
            // from the Loaded handler.
            if (m_mapPanel != null)
            {
                if (m_mapPanel.GPSComponent.GPSEnabled)
                {
                    // Both borders get the same height so the swap at the end of ZoomAnimation
                    // causes no jump in size.
                    EffectBorder.Height = ONEMORE_HEIGHT;
                    SettingLocationBorder.Height = ONEMORE_HEIGHT;
                    SelectMyLocationItem.Visibility = Visibility.Visible;
                }
                else
                {
                    EffectBorder.Height = DEFAULT_HEIGHT;
                    SettingLocationBorder.Height = DEFAULT_HEIGHT;
                    SelectMyLocationItem.Visibility = Visibility.Collapsed;
                }
            }
        }

        private void PopupOpen()
        {
            SetSelectLocationPopup();
            // The top margins of 210 and 275 place the popup under the start box or under the
            // destination box.
            if (m_startOrEnd)
            {
                SetLocationPopup.Margin = new Thickness(77, 210, 0, 0);
            }
            else
            {
                SetLocationPopup.Margin = new Thickness(77, 275, 0, 0);
            }
            // The app bar is hidden while the popup is open and shown again by PopupClose or by
            // the layout-root tap.
            base.ApplicationBar.IsVisible = false;
            SettingLocationBorder.Visibility = Visibility.Collapsed;
            EffectBorder.Visibility = Visibility.Visible;
            SetLocationPopup.IsOpen = true;
            ZoomAnimation();
        }

        private void PopupClose()
        {
            // Does not reset the borders, because PopupOpen sets them up again each time.
            SetLocationPopup.IsOpen = false;
            base.ApplicationBar.IsVisible = true;
        }

        /// <summary>
        /// 弹窗展开动画
        /// </summary>
        private void ZoomAnimation()
        {
            // A new ScaleTransform and Storyboard are made each call, so the Completed handler is
            // never attached twice. At SpeedRatio 2.4, the 0.5 s ScaleY 0→1 animation plays in
            // about 0.21 s.
            EffectBorder.RenderTransform = new ScaleTransform { ScaleY = 1 };
            IEasingFunction easing = new QuadraticEase { EasingMode = EasingMode.EaseOut };
            Storyboard storyboard = new Storyboard { SpeedRatio = 2.4 };
            DoubleAnimation animation = new DoubleAnimation
            {
                From = 0,
                To = 1,
                Duration = TimeSpan.FromSeconds(0.5),
                EasingFunction = easing
            };
            Storyboard.SetTarget(animation, EffectBorder.RenderTransform);
            Storyboard.SetTargetProperty(animation, new PropertyPath(ScaleTransform.ScaleYProperty));
            storyboard.Children.Add(animation);
            storyboard.Completed += (o, e) =>
            {
                EffectBorder.Visibility = Visibility.Collapsed;
                SettingLocationBorder.Visibility = Visibility.Visible;
            };
            storyboard.Begin();
        }

        private void OnLayoutRootManipulationStarted(object sender, ManipulationStartedEventArgs e)
        {
            // A touch anywhere on the page dismisses an open popup, with the same effect as
            // PopupClose.
            if (SetLocationPopup.IsOpen)
            {
                SetLocationPopup.IsOpen = false;
                base.ApplicationBar.IsVisible = true;
            }
        }

        private void OnRGCalculateUserControlLoaded(object sender, RoutedEventArgs e)
        {
            SetSelectLocationPopup();
        }

        private void OnStartPointTextBoxClick(object sender, EventArgs e)
        {
            // The flag must be set before PopupOpen, because PopupOpen reads it for the margin.
            m_startOrEnd = true;
            PopupOpen();
        }

        private void OnDestPointTextBoxClick(object sender, EventArgs e)
        {
            m_startOrEnd = false;
            PopupOpen();
        }

        private void OnCancelSelectionButtonClick(object sender, RoutedEventArgs e)
        {
            PopupClose();
        }

        /// <summary>
        /// 选择我的位置作为起点或终点
        /// </summary>
        private void OnSelectMyLocationItemClick(object sender, RoutedEventArgs e)
        {
            // The popup closes first on every path, including the early returns.
            PopupClose();
            RouteCuspComponent tempComponent = m_mapPanel.RouteCuspComponent;
            if (m_startOrEnd)
            {
                // The start is already "my location", so nothing changes and the existing results
                // are kept.
                if (tempComponent.GetSourceLocation() is GPSCuspLocation)
                {
                    return;
                }
                // GPS may fill only one side: moving it to the start clears the destination and
                // resets its label to the prompt.
                if (tempComponent.GetDestinationLocation() is GPSCuspLocation)
                {
                    tempComponent.ClearDest();
                    StartPointTextBox.Text = "我的位置";
                    DestPointTextBox.Text = "设置目的地";
                    tempComponent.SetSource(m_mapPanel.GetICuspLocation());
                }
                else
                {
                    tempComponent.SetSource(m_mapPanel.GetICuspLocation());
                    StartPointTextBox.Text = "我的位置";
                }
            }
            else
            {
                // Mirror of the start case: moving GPS to the destination clears the source.
                if (tempComponent.GetSourceLocation() is GPSCuspLocation)
                {
                    tempComponent.ClearSource();
                    StartPointTextBox.Text = "设置起始点";
                    DestPointTextBox.Text = "我的位置";
                    tempComponent.SetDestination(m_mapPanel.GetICuspLocation());
                }
                else
                {
                    if (tempComponent.GetDestinationLocation() is GPSCuspLocation)
                    {
                        return;
                    }
                    tempComponent.SetDestination(m_mapPanel.GetICuspLocation());
                    DestPointTextBox.Text = "我的位置";
                }
            }
            // A point changed, so the old results and mode are dropped and the icons are greyed.
            ResetData();
            ResetRouteIcon();
        }

        /// <summary>
        /// 从地图上选点
        /// </summary>
        private void OnSelectFromMapItemClick(object sender, RoutedEventArgs e)
        {
            PopupClose();
            // ReserveRoute tells OnNavigatedTo, when this page is shown again, to keep the current
            // view model instead of calling ResetData.
            NavigationParameter.ReserveRoute = true;
            // Tells the picker page which point it is setting: true for the start, false for the
            // destination.
            m_mapPanel.CuspSelectComponent.StartOrDest = m_startOrEnd;
            NavigationServiceEx.NavigatedToSetRGLocationPage(base.NavigationService);
        }
        #endregion

        #region 构造
        public RouteResultPage()
        {
            //初始化资源
            InitializeComponent();
            // The buttons are created in code and added to the page's existing ApplicationBar,
            // which must already exist when this runs.
            DisplayButton.Click += ApplicationBarIconButton_Click;
            TurnBackMenuItem.Click += TurnBackButtonClick;
            base.ApplicationBar.Buttons.Add(DisplayButton);
            base.ApplicationBar.MenuItems.Add(TurnBackMenuItem);
        }
        #endregion


        /// <summary>
        /// 点击Applaction的图标按钮，可以切换到地图
        /// </summary>
        private void ApplicationBarIconButton_Click(object sender, EventArgs e)
        {
            // If the map is showing, the button goes back to the list. Otherwise it hides the
            // list, shows the map overlay, pushes the current mode's results into the matching map
            // component and starts the XNA framework. With no mode chosen, no data is pushed but
            // the map still runs.
            if (m_mapPanel.XNAPageFramework.IsRunning)
            {
                SwitchSilverlight();
            }
            else
            {
                RouteResultPanel.Visibility = Visibility.Collapsed;

                ViewTextBlock.Visibility = Visibility.Visible;
                BorderCanvas.Visibility = Visibility.Visible;

                DisplayButton.IconUri = new Uri("/Images/AppBar/appbar.transform.down.png", UriKind.Relative);
                switch (NavigationParameter.VehicleType)
                {
                    case VehicleType.Foot:
                        if (m_viewModel.Walk.RouteCollection != null && m_viewModel.Walk.RouteCollection.Routes != null)
                        {
                            m_mapPanel.WalkRouteComponent.Enabled = true;
                            m_mapPanel.WalkRouteComponent.SetData(m_viewModel.Walk.RouteCollection);
                            // Walk stepping moves through the links of the first route. For
                            // example, 3 links enable back/forward and 1 link disables it.
                            m_mapPanel.BackForwardComponent.Enabled = m_viewModel.Walk.RouteCollection.Routes[0].Links.Length > 1;
                            if (m_needSetMap)
                            {
                                m_needSetMap = false;
                                m_mapPanel.WalkRouteComponent.LocateAndZoom();
                            }
                        }
                        break;
                    case VehicleType.Bus:
                        if (m_viewModel.Bus.RouteCollection != null && m_viewModel.Bus.RouteCollection.Routes != null)
                        {
                            m_mapPanel.BusRouteComponent.Enabled = true;
                            m_mapPanel.BusRouteComponent.SetData(m_viewModel.Bus.RouteCollection);
                            // Bus stepping moves across the alternative routes. For example, 2
                            // routes enable it and 1 route disables it.
                            m_mapPanel.BackForwardComponent.Enabled = m_viewModel.Bus.RouteCollection.Routes.Length > 1;
                            if (m_needSetMap)
                            {
                                m_needSetMap = false;
                                m_mapPanel.BusRouteComponent.LocateAndZoom();
                            }
                        }
                        break;
                    case VehicleType.Car:
                        // Car data is a list checked by Count rather than a route collection
                        // checked for null; any entries enable stepping.
                        if (m_viewModel.Car.DividedRGRouteList.Count > 0)
                        {
                            m_mapPanel.RGComponent.Enabled = true;
                            m_mapPanel.RGComponent.SetData(m_viewModel.Car.DividedRGRouteList);
                            m_mapPanel.BackForwardComponent.Enabled = true;
                            if (m_needSetMap)
                            {
                                m_needSetMap = false;
                                m_mapPanel.RGComponent.LocateAndZoom();
                            }
                        }
                        break;
                }
                m_mapPanel.XNAPageFramework.Run();
            }
        }

        private void SwitchSilverlight()
        {
            // The Silverlight swap happens at once. Turning off the map layers is deferred to the
            // callback passed to AsyncStop.
            ViewTextBlock.Visibility = Visibility.Collapsed;
            BorderCanvas.Visibility = Visibility.Collapsed;

            RouteResultPanel.Visibility = Visibility.Visible;
            DisplayButton.IconUri = new Uri("/Images/AppBar/appbar.transform.up.png", UriKind.Relative);
            m_mapPanel.XNAPageFramework.AsyncStop(() =>
            {
                //清楚掉 Comop 中显示的线路
                m_mapPanel.BackForwardComponent.Enabled = false;
                m_mapPanel.WalkRouteComponent.Enabled = false;
                m_mapPanel.BusRouteComponent.Enabled = false;
                m_mapPanel.RGComponent.Enabled = false;
            });
        }

        /// <summary>
        /// 注册需要开启的Component
        /// </summary>
        private void NavigateToComponentRegister()
        {
            // Turns on only the route layer for the current mode. It then puts the map into
            // read-only display: tap and favorite hits, hold-search and point editing go off, the
            // open bubble closes, and the my-location bubble is disabled.
            switch (NavigationParameter.VehicleType)
            {
                case VehicleType.Foot:
                    m_mapPanel.WalkRouteComponent.Enabled = true;
                    break;
                case VehicleType.Bus:
                    m_mapPanel.BusRouteComponent.Enabled = true;
                    break;
                case VehicleType.Car:
                    m_mapPanel.RGComponent.Enabled = true;
                    break;
            }
            m_mapPanel.FavoriteComponent.HitEnabled = false;
            m_mapPanel.ViewComponent.TapHitEnabled = false;
            m_mapPanel.HoldSearchComponent.Enabled = false;

            m_mapPanel.RouteCuspComponent.SetEditable(false);
            m_mapPanel.BubbleComponent.BreakCurrentBubble();
            m_mapPanel.MyLocationBubbleComponent.Enabled = false;
        }

        /// <summary>
        /// 取消注册相应的Component
        /// </summary>
        private void NavigateFromComponentUnregister()
        {
            // Turns off every route layer whatever the mode, and restores the hits, hold-search,
            // editing and my-location bubble that NavigateToComponentRegister disabled.
            m_mapPanel.BackForwardComponent.Enabled = false;
            m_mapPanel.WalkRouteComponent.Enabled = false;
            m_mapPanel.BusRouteComponent.Enabled = false;
            m_mapPanel.RGComponent.Enabled = false;
            m_mapPanel.BackForwardComponent.Enabled = false;

            m_mapPanel.ViewComponent.TapHitEnabled = true;
            m_mapPanel.FavoriteComponent.HitEnabled = true;
            m_mapPanel.HoldSearchComponent.Enabled = true;

            m_mapPanel.RouteCuspComponent.SetEditable(true);
            m_mapPanel.MyLocationBubbleComponent.Enabled = true;
        }

        /// <summary>
        /// 回主界面
        /// </summary>
        private void TurnBackButtonClick(object sender, EventArgs e)
        {
            // Clears the saved state and both points, so the next visit to route search starts
            // fresh.
            m_mapPanel.BubbleComponent.BreakCurrentBubble();
            NavigationParameter.RouteSearchPageState = null;
            m_mapPanel.RouteCuspComponent.ClearSourceAndDest();
            NavigationServiceEx.NavigatedToMainMapPage(base.NavigationService);
        }

        #region 页面导航
        protected override void OnBackKeyPress(CancelEventArgs e)
        {
            // The first Back press leaves the map view and/or closes the popup. Both checks run,
            // so one press can do both. Only when neither is showing does Back navigate away.
            if (m_mapPanel.XNAPageFramework.IsRunning)
            {
                SwitchSilverlight();
                e.Cancel = true;
            }
            if (SetLocationPopup.IsOpen)
            {
                PopupClose();
                e.Cancel = true;
            }
            base.OnBackKeyPress(e);
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            // After a tombstone resume, the page redirects to the main map rather than rebuilding
            // its state. OnNavigatedFrom then consumes the flag.
            if (GlobalPhoneResource.IsTombBack)
            {
                NavigationServiceEx.NavigatedToMainMapPage(base.NavigationService);
                return;
            }
            m_mapPanel = MapPanel.GetInstance();
            IsNavigationInitiator = e.IsNavigationInitiator;
            // Map and component setup happens only for in-app navigation. Arrivals from outside
            // the app leave the existing state alone.
            if (e.IsNavigationInitiator)
            {
                NavigateToComponentRegister();
                m_mapPanel.OnNavigatedTo(this, e);
                switch (e.NavigationMode)
                {
                    case NavigationMode.New:
                    case NavigationMode.Forward:
                        SystemTray.ProgressIndicator = GlobalProgressIndicator.Current;
                        RouteResultPanel.Visibility = Visibility.Visible;
                        // A saved result is restored only when ReserveRoute is set, a state was
                        // saved, and both points are still valid. Otherwise a fresh view model is
                        // made. Bus gets the fixed-height scrolling list and the other modes get
                        // auto height.
                        if (NavigationParameter.ReserveRoute && NavigationParameter.RouteSearchPageState != null && m_mapPanel.RouteCuspComponent.GetBothEffective())
                        {
                            //恢复之前的查询结果
                            NavigationParameter.ReserveRoute = false;
                            m_viewModel = NavigationParameter.RouteSearchPageState;
                            base.DataContext = m_viewModel;
                            switch (NavigationParameter.VehicleType)
                            {
                                case VehicleType.Foot:
                                    ResultListBox.DataContext = m_viewModel.Walk.WalkForUICollection;
                                    ResultScrollViewer.Height = double.NaN;
                                    ResultScrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
                                    break;
                                case VehicleType.Bus:
                                    ResultListBox.DataContext = m_viewModel.Bus.BusForUICollection;
                                    ResultScrollViewer.Height = RESULT_LIST_HEIGHT;
                                    ResultScrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
                                    break;
                                case VehicleType.Car:
                                    ResultListBox.DataContext = m_viewModel.Car.CarForUICollection;
                                    ResultScrollViewer.Height = double.NaN;
                                    ResultScrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
                                    break;
                            }
                        }
                        else
                        {
                            ResetData();
                        }
                        break;
                    case NavigationMode.Back:
                    default:
                        // On a Back arrival this instance still holds m_viewModel. With
                        // ReserveRoute set, only the map components are refilled, since the list
                        // bindings are still in place. The Routes.Length > 0 checks keep an empty
                        // result from being pushed.
                        if (NavigationParameter.ReserveRoute)
                        {
                            NavigationParameter.ReserveRoute = false;
                            switch (NavigationParameter.VehicleType)
                            {
                                case VehicleType.Foot:
                                    if (m_viewModel.Walk.RouteCollection != null && m_viewModel.Walk.RouteCollection.Routes != null && m_viewModel.Walk.RouteCollection.Routes.Length > 0)
                                    {
                                        m_mapPanel.WalkRouteComponent.SetData(m_viewModel.Walk.RouteCollection);
                                        m_mapPanel.BackForwardComponent.Enabled = m_viewModel.Walk.RouteCollection.Routes[0].Links.Length > 1;
                                    }
                                    break;
                                case VehicleType.Bus:
                                    if (m_viewModel.Bus.RouteCollection != null && m_viewModel.Bus.RouteCollection.Routes != null && m_viewModel.Bus.RouteCollection.Routes.Length > 0)
                                    {
                                        m_mapPanel.BusRouteComponent.SetData(m_viewModel.Bus.RouteCollection);
                                        m_mapPanel.BackForwardComponent.Enabled = m_viewModel.Bus.RouteCollection.Routes.Length > 1;
                                    }
                                    break;
                                case VehicleType.Car:
                                    if (m_viewModel.Car.DividedRGRouteList.Count > 0)
                                    {
                                        m_mapPanel.RGComponent.SetData(m_viewModel.Car.DividedRGRouteList);
                                        m_mapPanel.BackForwardComponent.Enabled = true;
                                    }
                                    break;
                            }
                        }
                        else
                        {
                            ResetData();
                        }
                        break;
                }
                // Runs after either branch, since the picker page may have changed a point or its
                // GPS state.
                SetStartOrEndText();
                ResetRouteIcon();
            }
            base.OnNavigatedTo(e);
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            // Leaving right after the tombstone redirect clears the flag and skips all cleanup,
            // because nothing was set up.
            if (GlobalPhoneResource.IsTombBack)
            {
                GlobalPhoneResource.IsTombBack = false;
                return;
            }
            if (e.IsNavigationInitiator)
            {
                // Leaving by Back stops any queries in flight and saves the view model, so a later
                // New navigation with ReserveRoute can restore it.
                if (e.NavigationMode == NavigationMode.Back)
                {
                    if (m_viewModel != null)
                    {
                        m_viewModel.Abort();
                    }
                    NavigationParameter.RouteSearchPageState = m_viewModel;
                }
                m_mapPanel.OnNavigatedFrom(e);
                NavigateFromComponentUnregister();
            }
            base.OnNavigatedFrom(e);
        }
        #endregion

        #region 查询回调
        private void OnLoadingDataCompleted()
        {
            // Query callbacks may arrive off the UI thread, so all control access is posted to the
            // Dispatcher. The Decrement balances the Increment made by whichever button started
            // the query.
            base.Dispatcher.BeginInvoke(() =>
            {
                GlobalProgressIndicator.Decrement();
                switch (NavigationParameter.VehicleType)
                {
                    case VehicleType.Foot:
                        ResultListBox.DataContext = m_viewModel.Walk.WalkForUICollection;
                        break;
                    case VehicleType.Bus:
                        ResultListBox.DataContext = m_viewModel.Bus.BusForUICollection;
                        break;
                    case VehicleType.Car:
                        ResultListBox.DataContext = m_viewModel.Car.CarForUICollection;
                        break;
                }
            });
        }

        private void OnLoadingDataFailed(object sender, RequestExceptionEventArgs e)
        {
            // Failures also balance the progress counter. Errors other than cancellation are shown
            // to the user.
            base.Dispatcher.BeginInvoke(() =>
            {
                GlobalProgressIndicator.Decrement();
                if (e.Message != RequestExceptionMessage.Canceled)
                {
                    RequestFailureMessageBar.ShowMessage(e.Message);
                }
                else if (!IsNavigationInitiator)
                {
                    IsNavigationInitiator = true;
                    if (NavigationParameter.VehicleType != VehicleType.Car || m_viewModel.Car.CarForUICollection.Count == 0)
                    {
                        NavigationParameter.VehicleType = VehicleType.Invaild;
                        ResetRouteIcon();
                    }
                }
                // The list is rebound after any failure, so whatever the view model holds for the
                // mode (including partial car results) still shows.
                switch (NavigationParameter.VehicleType)
                {
                    case VehicleType.Foot:
                        ResultListBox.DataContext = m_viewModel.Walk.WalkForUICollection;
                        break;
                    case VehicleType.Bus:
                        ResultListBox.DataContext = m_viewModel.Bus.BusForUICollection;
                        break;
                    case VehicleType.Car:
                        ResultListBox.DataContext = m_viewModel.Car.CarForUICollection;
                        break;
                }
            });
        }
        #endregion

        #region 交通方式选择
        private void OnWalkButtonClick(object sender, EventArgs e)
        {
            // The order matters: validate, set the mode before ResetRouteIcon, switch the map
            // layer, clear the list, and refresh the GPS point before the query so the query uses
            // the current fix.
            if (!JudgeCanRoute())
            {
                return;
            }
            NavigationParameter.VehicleType = VehicleType.Foot;
            ResetRouteIcon();
            m_mapPanel.RGComponent.Enabled = false;
            m_mapPanel.BusRouteComponent.Enabled = false;
            m_mapPanel.WalkRouteComponent.Enabled = true;
            ResultListBox.DataContext = null;
            PrepareGPS();
            ResultScrollViewer.Height = double.NaN;
            ResultScrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
            ResultScrollViewer.ScrollToVerticalOffset(0);
            m_viewModel.ClearCarUIData();
            // Increment comes before the search, so the Decrement in either callback always has a
            // matching count.
            GlobalProgressIndicator.Increment();
            m_viewModel.SearchWalkRoute(OnLoadingDataCompleted, OnLoadingDataFailed);
            // Set after starting the search, so the next map view zooms to the new walking route.
            m_needSetMap = true;
        }

        private void OnBusButtonClick(object sender, EventArgs e)
        {
            if (!JudgeCanRoute())
            {
                return;
            }
            NavigationParameter.VehicleType = VehicleType.Bus;
            ResetRouteIcon();
            m_mapPanel.RGComponent.Enabled = false;
            m_mapPanel.BusRouteComponent.Enabled = true;
            m_mapPanel.WalkRouteComponent.Enabled = false;
            ResultListBox.DataContext = null;
            PrepareGPS();
            // Bus results use a fixed 380-high scrolling list. UpdateLayout applies the new height
            // and offset before any results arrive.
            ResultScrollViewer.Height = RESULT_LIST_HEIGHT;
            ResultScrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
            ResultScrollViewer.ScrollToVerticalOffset(0);
            ResultScrollViewer.UpdateLayout();
            m_viewModel.ClearCarUIData();
            GlobalProgressIndicator.Increment();
            m_viewModel.SearchBusRoute(OnLoadingDataCompleted, OnLoadingDataFailed);
            m_needSetMap = true;
        }

        private void OnCarButtonClick(object sender, EventArgs e)
        {
            if (!JudgeCanRoute())
            {
                return;
            }
            NavigationParameter.VehicleType = VehicleType.Car;
            ResetRouteIcon();
            m_mapPanel.RGComponent.Enabled = true;
            m_mapPanel.BusRouteComponent.Enabled = false;
            m_mapPanel.WalkRouteComponent.Enabled = false;
            ResultListBox.DataContext = null;
            PrepareGPS();
            m_viewModel.ClearCarUIData();
            GlobalProgressIndicator.Increment();
            ResultScrollViewer.Height = double.NaN;
            ResultScrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
            ResultScrollViewer.ScrollToVerticalOffset(0);
            // The car query uses the route preference from the system settings; the three buttons
            // at the end re-run it with a fixed preference.
            m_viewModel.SearchCarRoute(m_mapPanel.SystemSettingComponent.SystemSettingModel.RGType, OnLoadingDataCompleted, OnLoadingDataFailed);
            m_needSetMap = true;
        }

        /// <summary>
        /// 交换起终点
        /// </summary>
        private void OnExchangedButtonClick(object sender, EventArgs e)
        {
            // After the swap the labels are rebuilt, the results and mode are discarded, and every
            // route already drawn on the map is cleared so none is left showing for the old
            // direction.
            m_mapPanel.RouteCuspComponent.Exchange();
            SetStartOrEndText();
            NavigationParameter.VehicleType = VehicleType.Invaild;
            ResetRouteIcon();
            ResetData();
            m_viewModel.ClearCarUIData();
            m_mapPanel.WalkRouteComponent.ClearRoute();
            m_mapPanel.BusRouteComponent.ClearRoute();
            m_mapPanel.RGComponent.ClearRoute();
        }
        #endregion

        #region 结果列表
        /// <summary>
        /// 进入路线详情
        /// </summary>
        private void OnDetailItemClick(object sender, System.Windows.Input.GestureEventArgs e)
        {
            // The sender is the Grid from a result item template, and its DataContext type matches
            // the current mode. The route is stored in NavigationParameter for the detail page to
            // read.
            switch (NavigationParameter.VehicleType)
            {
                case VehicleType.Foot:
                    NavigationParameter.WalkRoute = ((sender as Grid).DataContext as WalkRouteInfoForUI).WalkRoute;
                    NavigationServiceEx.NavigatedToWalkRouteDetailPage(base.NavigationService);
                    break;
                case VehicleType.Bus:
                    NavigationParameter.BusRoute = ((sender as Grid).DataContext as BusRouteInfoForUI).BusRoute;
                    NavigationServiceEx.NavigatedToBusRouteDetailPage(base.NavigationService);
                    break;
                case VehicleType.Car:
                    NavigationParameter.DividedRGRoute = ((sender as Grid).DataContext as RGRouteInfoForUI).DivideRGRoute;
                    NavigationServiceEx.NavigatedToCarRouteDetailPage(base.NavigationService);
                    break;
                default:
                    // With no mode chosen no result list is bound, so a tap reaching here is
                    // treated as an invalid state.
                    throw new InvalidOperationException();
            }
        }

        private void OnCommendCarRouteButtonClick(object sender, System.Windows.Input.GestureEventArgs e)
        {
            // Runs the car query again with a fixed preference on the same view model and
            // callbacks. Unlike the mode buttons, it does not clear the list or set m_needSetMap.
            GlobalProgressIndicator.Increment();
            m_viewModel.ContinueSearchCarRoute(RGType.推荐路线, OnLoadingDataCompleted, OnLoadingDataFailed);
        }

        private void OnAvoidHighWayRouteButtonClick(object sender, System.Windows.Input.GestureEventArgs e)
        {
            GlobalProgressIndicator.Increment();
            // Same as above, with the "fewer highways" preference.
            m_viewModel.ContinueSearchCarRoute(RGType.少走高速, OnLoadingDataCompleted, OnLoadingDataFailed);
        }

        private void OnDistanceFirstRouteButtonClick(object sender, System.Windows.Input.GestureEventArgs e)
        {
            GlobalProgressIndicator.Increment();
            // Same as above, with the "shortest distance" preference.
            m_viewModel.ContinueSearchCarRoute(RGType.距离优先, OnLoadingDataCompleted, OnLoadingDataFailed);
        }
        #endregion
    }
}
