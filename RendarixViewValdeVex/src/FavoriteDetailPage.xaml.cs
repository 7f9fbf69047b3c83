/*
 * Shows one saved favorite and lets the user switch between its detail pivot and the shared map,
 * call it, text it, search around it, or use it as a route start or destination. Each arrival
 * fetches the singleton MapPanel. When this page starts the navigation, it registers the POI hit
 * handler and unregisters it when it leaves. The view model is built only on New or Forward
 * arrival, from NavigationParameter.FavoriteItem; on a New or Forward departure its header, around
 * result and POI are written back into NavigationParameter for the next page. When
 * GlobalPhoneResource.IsTombBack is set, arrival redirects to the main map and departure only
 * clears the flag.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Elnodor.WindowsPhone;

using Elnodor.LBS;

using Rendarix.View.Common;
using Microsoft.Phone.Tasks;
using DIK = Microsoft.Xna.Framework.Input.Keys;

namespace Rendarix.View.ValdeVex
{
    public partial class FavoriteDetailPage : PhoneApplicationPage, MapPanel.IMapPanelPage
    {
        /// <summary>
        /// Shared map panel, fetched again on every arrival that is not a tomb-back; the click and
        /// callback handlers below all use it.
        /// </summary>
        private MapPanel m_mapPanel;

        /// <summary>
        /// Replaced only on New or Forward arrival, so a Back arrival keeps the instance built
        /// earlier.
        /// </summary>
        private FavoriteDetailPageViewModel m_viewModel;

        /// <summary>
        /// Toggles between the detail pivot and the map; ApplicationBarIconButton_Click sets the
        /// down icon when the map runs and SwitchSilverlight restores the up icon.
        /// </summary>
        private ApplicationBarIconButton DisplayButton =
           new ApplicationBarIconButton
           {
               IconUri = new Uri("/Images/AppBar/appbar.transform.up.png", UriKind.Relative),
               Text = "切换显示"              
           };

        /// <summary>
        /// Menu shortcut that closes any open bubble and jumps to the main map page.
        /// </summary>
        private ApplicationBarMenuItem TurnBackMenuItem = new ApplicationBarMenuItem { Text = "快速返回" };

        /// <summary>
        /// 是否需要配置地图
        /// </summary>
        private bool m_needSetMap = true;

        /// <summary>
        /// The app bar item and button are added once per page instance, so navigating back to the
        /// same instance does not add them again.
        /// </summary>
        public FavoriteDetailPage()
        {
            InitializeComponent();

            TurnBackMenuItem.Click += TurnBackButtonClick;
            ApplicationBar.MenuItems.Add(TurnBackMenuItem);

            DisplayButton.Click += ApplicationBarIconButton_Click;
            ApplicationBar.Buttons.Add(DisplayButton);
        }

        private void OnTelephoneButtonClick(object sender, System.Windows.Input.GestureEventArgs e)
        {
            // The favorite's Content is shown as the caller name; this relies on m_viewModel
            // having been set by a New or Forward arrival.
            var phoneCall = new PhoneCallTask() { DisplayName = m_viewModel.FavoriteItem.Content, PhoneNumber = m_viewModel.FavoriteItem.PhoneNumber };

            phoneCall.Show();
        }

        /// <summary>
        /// The centre is read from NavigationParameter.FavoriteItem, not from the view model, with
        /// longitude as X and latitude as Y.
        /// </summary>
        private void OnAroundButtonClick(object sender, System.Windows.Input.GestureEventArgs e)
        {
            // 搜索周边
            NavigationParameter.AroundSearchCoordinate =
                new Microsoft.Xna.Framework.Point(NavigationParameter.FavoriteItem.Longitude, NavigationParameter.FavoriteItem.Latitude);
            NavigationServiceEx.NavigatedToClassSearchPage(NavigationService);
        }


        /// <summary>
        /// To is left null, so the recipient is chosen in the composer; only the body comes from
        /// the view model.
        /// </summary>
        private void OnShareButtonClick(object sender, System.Windows.Input.GestureEventArgs e)
        {
            // 启动短信发送任务                        
            var smsComposeTask = new SmsComposeTask() { Body = m_viewModel.GetMessage(), To = null };

            smsComposeTask.Show();
        }

        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            // While the map is running, Back returns to the detail view and Cancel keeps the user
            // on this page; otherwise Back leaves normally.
            if (m_mapPanel.XNAPageFramework.IsRunning)
            {
                SwitchSilverlight();
     
                e.Cancel = true;
            }
            base.OnBackKeyPress(e);
        }

        #region 导航
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            // After a tomb-back the page redirects to the main map and returns without running
            // MapPanel or base navigation logic.
            if (GlobalPhoneResource.IsTombBack)
            {
                NavigationServiceEx.NavigatedToMainMapPage(this.NavigationService);

                return;
            }

            m_mapPanel = MapPanel.GetInstance();
            m_mapPanel.OnNavigatedTo(this, e);
            
            // Portrait shows the system tray and sizes the message bar to 480; landscape hides the
            // tray and uses 800.
            PageOrientationManager.SyncOrientation(this,
                // 竖屏
                () => { SystemTray.IsVisible = true; RequestFailureMessageBar.Width = 480; },
                // 横屏
                () => { SystemTray.IsVisible = false; RequestFailureMessageBar.Width = 800; }
                );


            // Component registration and view model setup happen only for navigation started
            // inside the app.
            if (e.IsNavigationInitiator)
            {
                NavigateToComponentRegister();

                // New and Forward build a fresh view model and return early, so the map reset
                // below runs only for other modes such as Back.
                switch (e.NavigationMode)
                {
                    case NavigationMode.New:
                    case NavigationMode.Forward:
                        SystemTray.ProgressIndicator = GlobalProgressIndicator.Current;

                        m_viewModel = new FavoriteDetailPageViewModel(NavigationParameter.FavoriteItem, m_mapPanel.POIComponent);
                        this.DataContext = m_viewModel;

                        base.OnNavigatedTo(e);
                        return;
                }

                // 如果导航至XNA页面：修改数据并开启XNA检索结果页面
                if (m_mapPanel.XNAPageFramework.IsRunning)
                {
                    // Returning while the map is still running narrows the favorite layer to this
                    // item again, so the map keeps showing it.
                    m_mapPanel.FavoriteComponent.SetOnlyFavorite(m_viewModel.FavoriteItem);

                    // 气泡总是关闭后退，无需onoff
                    m_mapPanel.BackForwardComponent.Enabled = false;
                }
            }
        
            base.OnNavigatedTo(e);
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            // Mirrors the tomb-back branch of OnNavigatedTo: the flag is cleared once, and
            // MapPanel and base navigation are skipped.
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
                    case NavigationMode.Forward:
                        // Hands this favorite's header, around-search result and POI to whichever
                        // page comes next.
                        if (m_viewModel != null)
                        {
                            NavigationParameter.AroundResultHeader = m_viewModel.FavoriteItem.Content;
                            NavigationParameter.AroundResultDetail = m_viewModel.AroundResult;
                            NavigationParameter.POI = m_viewModel.FavoriteItem.ConvertToPOI();
                        }

                        break;
                    case NavigationMode.Back:
                        if (m_viewModel != null)
                        {
                            // Leaving by Back cancels pending view model work, drops this detail
                            // from GlobalCount and closes the bubble.
                            m_viewModel.Abort();
                        }
                        GlobalCount.RemoveDetail();
                        m_mapPanel.BubbleComponent.BreakCurrentBubble();
                        break;
                }

                // Every initiated departure resets the bubble mode to Anyone, undoing the Onlyone
                // mode set when the map was shown.
                m_mapPanel.FavoriteComponent.BubbleMode = Elnodor.LBS.Favorites.FavoriteComponent.Mode.Anyone;

                NavigateFromComponentUnregister(); 
            }
            base.OnNavigatedFrom(e);
        }

        #endregion

        /// <summary>
        /// Marshals to the UI thread, lowers the global progress count, opens the around-result
        /// list and shows the around button again.
        /// </summary>
        private void OnLoadingDataCompleted()
        {
            Dispatcher.BeginInvoke(delegate
            {
                GlobalProgressIndicator.Decrement();

                NavigationServiceEx.NavigatedToAroundResultListPage(NavigationService);

                AroundButton.Visibility = Visibility.Visible;
            });
        }

        /// <summary>
        /// Failure takes the same UI-thread path and also shows the button; a Canceled result is
        /// kept silent, so a user abort shows no message bar.
        /// </summary>
        private void OnLoadingDataFailed(object sender, RequestExceptionEventArgs e)
        {
            Dispatcher.BeginInvoke(delegate
            {
                GlobalProgressIndicator.Decrement();

                AroundButton.Visibility = Visibility.Visible;

                if (e.Message != RequestExceptionMessage.Canceled)
                {
                    RequestFailureMessageBar.ShowMessage(e.Message);
                }
            });
        }

        /// <summary>
        /// If the route already has both ends after setting the start, go straight to the route
        /// result; otherwise open the main map so the other end can be picked.
        /// </summary>
        private void OnSetStartFlagButtonClick(object sender, EventArgs e)
        {
            m_mapPanel.RouteCuspComponent.SetSource(new Elnodor.LBS.Favorites.FavoriteCuspLocation(m_viewModel.FavoriteItem));
            if (m_mapPanel.RouteCuspComponent.GetBothEffective())
            {
                NavigationServiceEx.NavigatedToRouteResultPage(NavigationService);
            }
            else
            {
                NavigationServiceEx.NavigatedToMainMapPage(NavigationService);
            }
        }

        /// <summary>
        /// Setting the destination always goes to the route result page, without checking the
        /// start.
        /// </summary>
        private void OnSetDestinationFlagButtonClick(object sender, EventArgs e)
        {
            m_mapPanel.RouteCuspComponent.SetDestination(new Elnodor.LBS.Favorites.FavoriteCuspLocation(m_viewModel.FavoriteItem));
            NavigationServiceEx.NavigatedToRouteResultPage(NavigationService);
        }

        #region 切换
        /// <summary>
        /// The map runs in Onlyone bubble mode with just this favorite; returning to the detail
        /// view restores Anyone.
        /// </summary>
        private void ApplicationBarIconButton_Click(object sender, EventArgs e)
        {
            if (m_mapPanel.XNAPageFramework.IsRunning)
            {
                // OnPortraitDisplayButtonClick
                m_mapPanel.FavoriteComponent.BubbleMode = Elnodor.LBS.Favorites.FavoriteComponent.Mode.Anyone;
                SwitchSilverlight();
            }
            else
            {
                // OnLandscapeDisplayButtonClick
                FavoriteItemDetailPivot.Visibility = Visibility.Collapsed;
                ViewTextBlock.Visibility = Visibility.Visible;
                BorderCanvas.Visibility = Visibility.Visible;

                DisplayButton.IconUri = new Uri("/Images/AppBar/appbar.transform.down.png", UriKind.Relative);

                // The mode and the single favorite are set before Run so the map starts with only
                // this item shown.
                m_mapPanel.FavoriteComponent.BubbleMode = Elnodor.LBS.Favorites.FavoriteComponent.Mode.Onlyone;
                m_mapPanel.FavoriteComponent.SetOnlyFavorite(m_viewModel.FavoriteItem);

                m_mapPanel.XNAPageFramework.Run();
            }
        }

        /// <summary>
        /// Hides the map overlay text, shows the pivot, restores the up icon and stops the map
        /// asynchronously with an empty completion callback.
        /// </summary>
        private void SwitchSilverlight()
        {
            ViewTextBlock.Visibility = Visibility.Collapsed;
            BorderCanvas.Visibility = Visibility.Collapsed;
            FavoriteItemDetailPivot.Visibility = Visibility.Visible;
            
            DisplayButton.IconUri = new Uri("/Images/AppBar/appbar.transform.up.png", UriKind.Relative);

            // 停止刷新
            m_mapPanel.XNAPageFramework.AsyncStop(delegate { });
        }
      #endregion

        private void TurnBackButtonClick(object sender, EventArgs e)
        {
            // Menu快速返回
            m_mapPanel.BubbleComponent.BreakCurrentBubble();

            NavigationServiceEx.NavigatedToMainMapPage(NavigationService);
        }

        #region 组件注册与反注册
        /// <summary>
        /// Paired with NavigateFromComponentUnregister; without the unsubscription there, each
        /// initiated arrival would add another POIHitted handler.
        /// </summary>
        private void NavigateToComponentRegister()
        {
            m_mapPanel.POIComponent.Enabled = true;

            m_mapPanel.POIComponent.POIHitted += OnPOIHitted;
        }

        private void NavigateFromComponentUnregister()
        {
            m_mapPanel.POIComponent.Enabled = false;
            // 气泡总是关闭后退，无需onoff
            m_mapPanel.BackForwardComponent.Enabled = false;

            m_mapPanel.POIComponent.POIHitted -= OnPOIHitted;
        }

        /// <summary>
        /// Tapping a POI on the map returns the user to the detail view.
        /// </summary>
        private void OnPOIHitted(object sender, POIHittedEventArgs e)
        {
            // 点击图标切换界面
            SwitchSilverlight();
        }
        #endregion

        #region MapPanel.IMapPanelPage 成员

        /// <summary>
        /// These members hand MapPanel this page and its named layout elements.
        /// </summary>
        PhoneApplicationPage MapPanel.IMapPanelPage.Page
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
        // 打开小页面前的XNA状态
        bool MapPanel.IMapPanelPage.LastXNARunState { get; set; }
       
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
