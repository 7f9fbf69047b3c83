/*
 * Shows one point of interest either as a text pivot or as a map drawn by the shared MapPanel
 * singleton, toggled by starting its XNA framework with Run and stopping it with AsyncStop. The
 * navigation hooks decide the page state: a new or refreshed arrival builds the view model from
 * NavigationParameter.POI and adds a history entry, while other arrivals only put the POI back on
 * a map that is still running. Action handlers pass the current POI on through static
 * NavigationParameter fields, the route cusp component, or phone tasks for calling and texting. A
 * "more info" request subscribes three completion handlers on the shared exact-match component;
 * whichever runs removes all three and undoes the progress Increment.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Rendarix.View.Common;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Tasks;
using System.ComponentModel;
using Microsoft.Phone.Info;
using Elnodor.LBS;
using Microsoft.Xna.Framework;
using Elnodor.WindowsPhone;
using System.Windows.Navigation;
using Elnodor.LBS.ExactMatch;

namespace Rendarix.View.ValdeVex
{
    public partial class POIDetailPage : PhoneApplicationPage, MapPanel.IMapPanelPage
    {
        public POIDetailPage()
        {
            InitializeComponent();
			// Field initializers run before this constructor body, so DisplayButton and
			// TurnBackMenuItem already exist when they are wired and added to the application bar
			// here.
			TurnBackMenuItem.Click += TurnBackButtonClick;
			ApplicationBar.MenuItems.Add(TurnBackMenuItem);
			DisplayButton.Click += ApplicationBarIconButton_Click;
			ApplicationBar.Buttons.Add(DisplayButton);
        }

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

        // 收藏按钮单击响应函数
        private void OnFavoriteButtonClick(object sender, RoutedEventArgs e)
        {
            // The favorite is built from CurPOI's values at click time and left in static
            // NavigationParameter for the page opened next.
            NavigationParameter.FavoriteItem = new Elnodor.LBS.Favorites.FavoriteItem()
            {
                Content = m_viewModel.CurPOI.PoiName,
                Address = m_viewModel.CurPOI.PoiAddress,
                PhoneNumber = m_viewModel.CurPOI.PoiTeleNumber,
                Longitude = m_viewModel.CurPOI.PoiLong,
                Latitude = m_viewModel.CurPOI.PoiLat,
            };
            NavigationServiceEx.NavigatedToPackAwayPage(NavigationService);
        }

		// 电话按钮单击响应函数
		private void OnTelephoneButtonClick(object sender, System.Windows.Input.GestureEventArgs e)
		{
			// Show hands control to the system call UI, so this page may be left without any
			// app-initiated navigation.
			Microsoft.Phone.Tasks.PhoneCallTask phoneCallTask = new PhoneCallTask();
			phoneCallTask.PhoneNumber = m_viewModel.CurPOI.PoiTeleNumber;
			phoneCallTask.DisplayName = m_viewModel.CurPOI.PoiName;
			phoneCallTask.Show();
		}

        // 周边检索按钮单击响应函数
        private void OnAroundButtonClick(object sender, System.Windows.Input.GestureEventArgs e)
        {
            // The coordinates come from m_viewModel.CurPOI, the POI this page shows,
            // passed as X = longitude and Y = latitude.
            NavigationParameter.AroundSearchCoordinate = new Microsoft.Xna.Framework.Point(m_viewModel.CurPOI.PoiLong, m_viewModel.CurPOI.PoiLat);
            // AroundSearchCoordinate is set before navigating so that it is already in place when
            // the class search page opens.
            NavigationServiceEx.NavigatedToClassSearchPage(NavigationService);
        }

        // 分享按钮单击响应函数
        private void OnShareButtonClick(object sender, System.Windows.Input.GestureEventArgs e)
        {
            Microsoft.Phone.Tasks.SmsComposeTask smsComposeTask = new SmsComposeTask();
            smsComposeTask.Body = m_viewModel.GetMessage();
            // With no recipient set, the user picks one in the SMS composer, and the body is the
            // view model's GetMessage text.
            smsComposeTask.To = null;
            smsComposeTask.Show();
        }

        // 更多详情按钮单击响应函数
        private void OnMoreInfoButtonClick(object sender, System.Windows.Input.GestureEventArgs e)
        {
            // The button is swapped for a progress bar until one of the three completion handlers
            // restores or hides it.
            MoreInfoButton.Visibility = Visibility.Collapsed;
            MoreInfoProgressBar.Visibility = Visibility.Visible;
            ExactMatchComponent exactMatchComponent = m_mapPanel.ExactMatchComponent;
            // Handlers are attached before ExactMatchPOI is called so that a result raised soon
            // after the call is not missed.
            exactMatchComponent.AsyncExactSucessed += OnAsyncExactSucessed;
            exactMatchComponent.AsyncExactFailed += OnAsyncExactFailed;
            exactMatchComponent.AsyncExactCancelled += OnAsyncExactCancelled;
            exactMatchComponent.ExactMatchPOI(m_viewModel.CurPOI);
            // Each of the three completion handlers calls Decrement once, which balances this
            // Increment.
            GlobalProgressIndicator.Increment();
        }
        /// <summary>
        /// A cancelled match restores the button without showing any message.
        /// </summary>
        private void OnAsyncExactCancelled(object sender, EventArgs e)
        {
            // The completion events may arrive off the UI thread, so visual changes are marshalled
            // through the Dispatcher.
            Dispatcher.BeginInvoke(() =>
            {
                MoreInfoButton.Visibility = Visibility.Visible;
                MoreInfoProgressBar.Visibility = Visibility.Collapsed;
            });
            // Detaching all three handlers keeps a later click from stacking a second set, which
            // would otherwise make each handler run twice.
            ExactMatchComponent exactMatchComponent = m_mapPanel.ExactMatchComponent;
            exactMatchComponent.AsyncExactSucessed -= OnAsyncExactSucessed;
            exactMatchComponent.AsyncExactFailed -= OnAsyncExactFailed;
            exactMatchComponent.AsyncExactCancelled -= OnAsyncExactCancelled;
            GlobalProgressIndicator.Decrement();
        }
        private void OnAsyncExactFailed(object sender, EventArgs e)
        {
            ExactMatchComponent exactMatchComponent = m_mapPanel.ExactMatchComponent;
            exactMatchComponent.AsyncExactSucessed -= OnAsyncExactSucessed;
            exactMatchComponent.AsyncExactFailed -= OnAsyncExactFailed;
            exactMatchComponent.AsyncExactCancelled -= OnAsyncExactCancelled;
            GlobalProgressIndicator.Decrement();
            Dispatcher.BeginInvoke(() =>
            {
                // Any failure is reported as a timeout, whatever its cause.
                RequestFailureMessageBar.ShowMessage(RequestExceptionMessage.Timeout);
                MoreInfoButton.Visibility = Visibility.Visible;
                MoreInfoProgressBar.Visibility = Visibility.Collapsed;
            });
        }
        private void OnAsyncExactSucessed(object sender, EventArgs e)
        {
            ExactMatchComponent exactMatchComponent = m_mapPanel.ExactMatchComponent;
            exactMatchComponent.AsyncExactSucessed -= OnAsyncExactSucessed;
            exactMatchComponent.AsyncExactFailed -= OnAsyncExactFailed;
            exactMatchComponent.AsyncExactCancelled -= OnAsyncExactCancelled;
            GlobalProgressIndicator.Decrement();
            Dispatcher.BeginInvoke(() =>
            {
                // After a successful match, both the button and the bar stay hidden, so the match
                // cannot be requested again.
                MoreInfoButton.Visibility = Visibility.Collapsed;
                MoreInfoProgressBar.Visibility = Visibility.Collapsed;
                // The lambda captures exactMatchComponent and reads MatchPOI only when it runs on
                // the UI thread.
                m_viewModel.CurPOI = exactMatchComponent.MatchPOI;
            });
        }

        // 硬按键返回键单击响应函数(For WP7).
        protected override void OnBackKeyPress(CancelEventArgs e)
        {
            // While the map is running, Back returns to the text view, and Cancel keeps the page
            // from being left.
            if (m_mapPanel.XNAPageFramework.IsRunning)
            {
                SwitchSilverlight();
                e.Cancel = true;
            }
            base.OnBackKeyPress(e);
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            // After a tombstone restore, the page skips building its state and goes to the main
            // map page; OnNavigatedFrom clears the flag.
            if (Elnodor.WindowsPhone.GlobalPhoneResource.IsTombBack)
            {
                NavigationServiceEx.NavigatedToMainMapPage(NavigationService);
                return;
            }

            m_mapPanel = MapPanel.GetInstance();
            m_mapPanel.OnNavigatedTo(this, e);
            // Judging by the widths, the first action sets up portrait (message bar 480 wide, tray
            // shown) and the second sets up landscape (800 wide, tray hidden).
            this.SyncOrientation(() =>
            {
                SystemTray.IsVisible = true;
                RequestFailureMessageBar.Width = 480;
            }, () =>
            {
                SystemTray.IsVisible = false;
                RequestFailureMessageBar.Width = 800;
            });
            // IsNavigationInitiator is false when returning from outside the app, such as after
            // the call or SMS task, so none of this is redone then.
            if (e.IsNavigationInitiator)
            {
                NavigateToComponentRegister();
                switch (e.NavigationMode)
                {
                    case NavigationMode.New:
                    case NavigationMode.Refresh:
                        SystemTray.ProgressIndicator = GlobalProgressIndicator.Current;
                        // Only New and Refresh create a view model, while other modes such as Back
                        // keep the existing one.
                        m_viewModel = new POIDetailPageViewModel(NavigationParameter.POI, m_mapPanel.POIComponent);
                        DataContext = m_viewModel;
                        // The place viewed goes to the front of the history.
                        m_mapPanel.HistoryComponent.Add(new Elnodor.LBS.History.HistoryItem()
                        {
                            Name = m_viewModel.CurPOI.PoiName,
                            Address = m_viewModel.CurPOI.PoiAddress,
                            TelephoneNo = m_viewModel.CurPOI.PoiTeleNumber,
                            Longitude = m_viewModel.CurPOI.PoiLong,
                            Latitude = m_viewModel.CurPOI.PoiLat,
                            HistoryTime = DateTime.Now,
                        });
                        // A POI that already has its detail needs no exact match, so the more-info
                        // button is hidden.
                        if (NavigationParameter.POI.HasDetail)
                            MoreInfoButton.Visibility = Visibility.Collapsed;
                        break;

                    default:
                        // On a return while the map is running, the POI is shown on the map again
                        // and the back/forward control is disabled.
                        if (m_mapPanel.XNAPageFramework.IsRunning)
                        {
                            // 菜单->地图
                            m_mapPanel.POIComponent.SetDisplayPOI(m_viewModel.CurPOI);
                            m_mapPanel.BackForwardComponent.Enabled = false;
                        }
                        break;
                }
            }
            base.OnNavigatedTo(e);
        }
        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            // The tombstone path in OnNavigatedTo returned early, so m_mapPanel may be unset and
            // nothing is torn down here.
            if (Elnodor.WindowsPhone.GlobalPhoneResource.IsTombBack)
            {
                Elnodor.WindowsPhone.GlobalPhoneResource.IsTombBack = false;
                return;
            }

            m_mapPanel.OnNavigatedFrom(e);
            if (e.IsNavigationInitiator)
            {
                // The null check covers TurnBackButtonClick, which disposes the view model and
                // sets it to null before navigating.
                if (m_viewModel != null) m_viewModel.Abort();
                switch (e.NavigationMode)
                {
                    case NavigationMode.New:
                    case NavigationMode.Refresh:
                        if (m_viewModel != null)
                        {
                            // When moving forward, the POI name and around-search result are left
                            // for the next page.
                            NavigationParameter.AroundResultHeader = m_viewModel.CurPOI.PoiName;
                            NavigationParameter.AroundResultDetail = m_viewModel.AroundResult;
                        }
                        break;
                    case NavigationMode.Back:
                        // 当回到"查看"界面时, 需要打断此时的气泡单击事件(比如快速返回按键)[涉及BackForwardComponent/LatestBubbleComponent
                        //   MapControl], 由于是在OnNavigatedTo后触发的气泡事件, 此处不宜调用Enabled=false.
                        m_mapPanel.BubbleComponent.BreakCurrentBubble();
                        GlobalCount.RemoveDetail();
                        break;
                }
                // This runs under the same IsNavigationInitiator test as
                // NavigateToComponentRegister, which keeps the POIHitted subscription balanced.
                NavigateFromComponentUnregister();
            }
            base.OnNavigatedFrom(e);
        }

        /// <summary>
        /// Runs on the UI thread, where it ends one progress count and opens the around-result
        /// list.
        /// </summary>
        private void OnLoadingDataCompleted()
        {
            Dispatcher.BeginInvoke(() =>
            {
                GlobalProgressIndicator.Decrement();
                NavigationServiceEx.NavigatedToAroundResultListPage(NavigationService);
                AroundButton.Visibility = Visibility;
            });
        }
        private void OnLoadingDataFailed(object sender, RequestExceptionEventArgs e)
        {
            Dispatcher.BeginInvoke(() =>
            {
                GlobalProgressIndicator.Decrement();
                AroundButton.Visibility = Visibility;
                // A cancelled request ends silently, and any other failure shows its message.
                if (e.Message != RequestExceptionMessage.Canceled)
                {
                    RequestFailureMessageBar.ShowMessage(e.Message);
                }
            });
        }

        /// <summary>
        /// Once both a source and a destination are set, the route is shown directly; otherwise the
        /// main map page is opened so the other end can be chosen.
        /// </summary>
        private void OnSetStartFlagButtonClick(object sender, EventArgs e)
        {
            m_mapPanel.RouteCuspComponent.SetSource(new Elnodor.LBS.POICuspLocation(m_viewModel.CurPOI));
            if (m_mapPanel.RouteCuspComponent.GetBothEffective())
            {
                NavigationServiceEx.NavigatedToRouteResultPage(NavigationService);
            }
            else
            {
                NavigationServiceEx.NavigatedToMainMapPage(NavigationService);
            }
        }
        private void OnSetDestinationFlagButtonClick(object sender, EventArgs e)
        {
            // Setting the destination always opens the route result page, whether or not a source
            // is set.
            m_mapPanel.RouteCuspComponent.SetDestination(new Elnodor.LBS.POICuspLocation(m_viewModel.CurPOI));
            NavigationServiceEx.NavigatedToRouteResultPage(NavigationService);
        }

        // 切换视图的响应函数
        private void ApplicationBarIconButton_Click(object sender, EventArgs e)
        {
            // The same button toggles: if the map is running it switches back to text, otherwise
            // it shows the map.
            if (m_mapPanel.XNAPageFramework.IsRunning)
            {
                SwitchSilverlight();
                return;
            }
            POIDetailPivot.Visibility = Visibility.Collapsed;
            ViewTextBlock.Visibility = Visibility.Visible;
            BorderCanvas.Visibility = Visibility.Visible;
            DisplayButton.IconUri = new Uri("/Images/AppBar/appbar.transform.down.png", UriKind.Relative);
            // The POI is set for display and its popup opened, and back/forward is disabled,
            // before the map framework is started.
            m_mapPanel.POIComponent.SetDisplayPOI(m_viewModel.CurPOI);
            m_mapPanel.BackForwardComponent.Enabled = false;
            m_mapPanel.POIComponent.Popup(m_viewModel.CurPOI, true);
            m_mapPanel.XNAPageFramework.Run();
        }

		// 切换为Silverlight地图视图
		private void SwitchSilverlight()
		{
			ViewTextBlock.Visibility = Visibility.Collapsed;
			BorderCanvas.Visibility = Visibility.Collapsed;
			POIDetailPivot.Visibility = Visibility.Visible;
			DisplayButton.IconUri = new Uri("/Images/AppBar/appbar.transform.up.png", UriKind.Relative);
			// The stop callback is empty, so the text view is shown before the map has finished
			// stopping.
			m_mapPanel.XNAPageFramework.AsyncStop(() =>
			{
			});
		}

		// 快速返回按钮单击响应函数.
		private void TurnBackButtonClick(object sender, EventArgs e)
		{
			// 1. 打断(抑制)此页面上继续的气泡服务(不重复抑制地图上单击气泡).
			m_mapPanel.BubbleComponent.BreakCurrentBubble();

			// 2. 打断(抑制)此页面上可能继续进行的联网操作.
			m_viewModel.Abort();
			// After this m_viewModel is null, which OnNavigatedFrom checks for.
			m_viewModel.Dispose();
			m_viewModel = null;

			// 3. 跳转至主页面.
			NavigationServiceEx.NavigatedToMainMapPage(NavigationService);
		}

		// 页面导航后自管理的组件注册(NavigateFromComponentUnregister中所'注销'的内容).
		private void NavigateToComponentRegister()
		{
			// Paired with NavigateFromComponentUnregister, which undoes each of these steps.
			m_mapPanel.POIComponent.Enabled = true;
			m_mapPanel.POIComponent.POIHitted += OnPOIHitted;
		}

		// 页面跳转后需自管理的组件注销(NavigateToComponentRegister中所'注册'的内容).
		private void NavigateFromComponentUnregister()
		{
			m_mapPanel.POIComponent.Enabled = false;
			m_mapPanel.BackForwardComponent.Enabled = false;
			m_mapPanel.POIComponent.POIHitted -= OnPOIHitted;
		}

		// POI击中后的响应函数
		private void OnPOIHitted(object sender, POIHittedEventArgs e)
		{
			// Hitting a POI on the map switches back to the text view.
			SwitchSilverlight();
		}

        #region MapPanel.IMapPanelPage成员
        /// <summary>
        /// These explicit members give MapPanel the page and the elements it drives, and both Auto
        /// flags are fixed at true.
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
        /// <summary>
        /// Storage only; the value is whatever MapPanel writes here.
        /// </summary>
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
        private POIDetailPageViewModel m_viewModel;
    }
}
