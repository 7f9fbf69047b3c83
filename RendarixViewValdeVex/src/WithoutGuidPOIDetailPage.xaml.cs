/*
 * Shows the details of one point of interest (POI) through a POIDetailPageViewModel and lets the
 * user switch between this Silverlight detail pivot and the shared XNA map panel. When the page is
 * entered by a New or Forward navigation, it builds the view model from NavigationParameter.POI
 * and subscribes to POI hits. When it leaves, it aborts the view model, passes around-search data
 * on forward navigation and unsubscribes. The more-info action subscribes to the exact-match
 * component's three outcome events, and whichever outcome fires removes all three subscriptions
 * and undoes the global progress increment. Map mode starts from the display button; the back key,
 * the display button again, or a POI hit on the map returns to the detail view through
 * SwitchSilverlight.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;
using Rendarix.View.Common;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Microsoft.Xna.Framework;
using Elnodor.LBS;
using Elnodor.LBS.ExactMatch;
using Microsoft.Phone.Tasks;
using Elnodor.WindowsPhone;

namespace Rendarix.View.ValdeVex
{
    /// <summary>
    /// Implements IMapPanelPage so the shared MapPanel can reach this page, its layout root and its
    /// overlay elements through the explicit interface members below.
    /// </summary>
    public class WithoutGuidPOIDetailPage : PhoneApplicationPage, MapPanel.IMapPanelPage
    {
        #region 设计器生成的代码

        /// <summary>
        /// These element fields are null until InitializeComponent runs; it fills them by looking
        /// up each name in the loaded XAML.
        /// </summary>
        internal System.Windows.Controls.Grid LayoutRoot;
        internal System.Windows.Controls.TextBlock ViewTextBlock;
        internal System.Windows.Controls.Canvas BorderCanvas;
        internal System.Windows.Controls.Border OutsideBorder;
        internal System.Windows.Controls.Border InsideBorder;
        internal System.Windows.Controls.TextBlock BorderTextBlock;
        internal System.Windows.Controls.Grid POIDetailPivotGrid;
        internal Microsoft.Phone.Controls.Pivot POIDetailPivot;
        internal Microsoft.Phone.Controls.PivotItem DetailPivotItem;
        internal System.Windows.Controls.Button MoreInfoButton;
        internal Microsoft.Phone.Controls.PerformanceProgressBar MoreInfoProgressBar;
        internal System.Windows.Controls.TextBlock HeaderText;
        internal System.Windows.Controls.Button AroundButton;
        internal System.Windows.Controls.Button ShareButton;
        internal Rendarix.View.Common.MessageBar RequestFailureMessageBar;
        internal Microsoft.Phone.Shell.ApplicationBar applicationBar;
        /// <summary>
        /// Set on the first call so the XAML is loaded only once for each page instance.
        /// </summary>
        private bool _contentLoaded;

        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            System.Windows.Application.LoadComponent(this, new System.Uri("/Rendarix.View.ValdeVex;component/View/WithoutGuidPOIDetailPage.xaml", System.UriKind.Relative));
            this.LayoutRoot = ((System.Windows.Controls.Grid)(this.FindName("LayoutRoot")));
            this.ViewTextBlock = ((System.Windows.Controls.TextBlock)(this.FindName("ViewTextBlock")));
            this.BorderCanvas = ((System.Windows.Controls.Canvas)(this.FindName("BorderCanvas")));
            this.OutsideBorder = ((System.Windows.Controls.Border)(this.FindName("OutsideBorder")));
            this.InsideBorder = ((System.Windows.Controls.Border)(this.FindName("InsideBorder")));
            this.BorderTextBlock = ((System.Windows.Controls.TextBlock)(this.FindName("BorderTextBlock")));
            this.POIDetailPivotGrid = ((System.Windows.Controls.Grid)(this.FindName("POIDetailPivotGrid")));
            this.POIDetailPivot = ((Microsoft.Phone.Controls.Pivot)(this.FindName("POIDetailPivot")));
            this.DetailPivotItem = ((Microsoft.Phone.Controls.PivotItem)(this.FindName("DetailPivotItem")));
            this.MoreInfoButton = ((System.Windows.Controls.Button)(this.FindName("MoreInfoButton")));
            this.MoreInfoProgressBar = ((Microsoft.Phone.Controls.PerformanceProgressBar)(this.FindName("MoreInfoProgressBar")));
            this.HeaderText = ((System.Windows.Controls.TextBlock)(this.FindName("HeaderText")));
            this.AroundButton = ((System.Windows.Controls.Button)(this.FindName("AroundButton")));
            this.ShareButton = ((System.Windows.Controls.Button)(this.FindName("ShareButton")));
            this.RequestFailureMessageBar = ((Rendarix.View.Common.MessageBar)(this.FindName("RequestFailureMessageBar")));
            this.applicationBar = ((Microsoft.Phone.Shell.ApplicationBar)(this.FindName("applicationBar")));
        }
        #endregion

        /// <summary>
        /// Its icon shows the current mode: the up icon while the detail pivot is visible and the
        /// down icon while the map is running. ApplicationBarIconButton_Click and SwitchSilverlight
        /// swap the icon.
        /// </summary>
        private ApplicationBarIconButton DisplayButton = new ApplicationBarIconButton() // 地图／列表显示切换按钮
        {
            IconUri = new Uri("/Images/AppBar/appbar.transform.up.png", UriKind.Relative),
            Text = "切换显示"
        };

        private ApplicationBarMenuItem TurnBackMenuItem = new ApplicationBarMenuItem(){ Text = "快速返回" };

        public WithoutGuidPOIDetailPage()
        {
            // Must run before the lines below, which work with the application bar after the page
            // content has been loaded.
            InitializeComponent();

            this.TurnBackMenuItem.Click += new EventHandler(this.TurnBackButtonClick); ;
            this.ApplicationBar.MenuItems.Add(this.TurnBackMenuItem);

            // 添加切换显示按钮
            this.DisplayButton.Click += new EventHandler(this.ApplicationBarIconButton_Click);
            this.ApplicationBar.Buttons.Add(this.DisplayButton);
        }

        /// <summary>
        /// Builds a favorite item from the current POI and hands it to the next page through the
        /// static NavigationParameter. This needs m_viewModel, which is null after the quick-return
        /// menu item has run.
        /// </summary>
        private void OnFavoriteButtonClick(object sender, RoutedEventArgs e)
        {
            NavigationParameter.FavoriteItem = new Elnodor.LBS.Favorites.FavoriteItem()
            {
                Content = m_viewModel.CurPOI.PoiName,
                Address = m_viewModel.CurPOI.PoiAddress,
                PhoneNumber = m_viewModel.CurPOI.PoiTeleNumber,
                Longitude = m_viewModel.CurPOI.PoiLong,
                Latitude = m_viewModel.CurPOI.PoiLat
            };
            NavigationServiceEx.NavigatedToPackAwayPage(NavigationService);
        }

        /// <summary>
        /// Calls the current POI's phone number and shows the POI name as the display name.
        /// </summary>
        private void OnTelephoneButtonClick(object sender, System.Windows.Input.GestureEventArgs e)
        {
            PhoneCallTask phoneTask = new PhoneCallTask()
            {
                PhoneNumber = m_viewModel.CurPOI.PoiTeleNumber,
                DisplayName = m_viewModel.CurPOI.PoiName
            };
            phoneTask.Show();
        }

        private void OnAroundButtonClick(object sender, System.Windows.Input.GestureEventArgs e)
        {
            // XNA Point holds integers, with X as longitude and Y as latitude. The coordinate
            // comes from CurPOI, the POI this page shows.
            NavigationParameter.AroundSearchCoordinate = new Microsoft.Xna.Framework.Point(m_viewModel.CurPOI.PoiLong, m_viewModel.CurPOI.PoiLat);
            NavigationServiceEx.NavigatedToClassSearchPage(NavigationService);
        }

        /// <summary>
        /// The SMS body comes from the view model. Setting To to null leaves the recipient for the
        /// user to enter.
        /// </summary>
        private void OnShareButtonClick(object sender, System.Windows.Input.GestureEventArgs e)
        {
            SmsComposeTask smsComposeTask = new SmsComposeTask()
            {
                Body = m_viewModel.GetMessage(),
                To = null
            };
            smsComposeTask.Show();

        }

        /// <summary>
        /// The button is collapsed so it cannot be tapped again while a request is running. All
        /// three handlers are attached before ExactMatchPOI starts. The Increment here is balanced
        /// by the Decrement in whichever outcome handler runs.
        /// </summary>
        private void OnMoreInfoButtonClick(object sender, System.Windows.Input.GestureEventArgs e)
        {
            MoreInfoButton.Visibility = Visibility.Collapsed;
            MoreInfoProgressBar.Visibility = Visibility.Visible;
            ExactMatchComponent exactComponent = m_mapPanel.ExactMatchComponent;
            exactComponent.AsyncExactSucessed += OnAsyncExactSucessed;
            exactComponent.AsyncExactFailed += OnAsyncExactFailed;
            exactComponent.AsyncExactCancelled += OnAsyncExactCancelled;
            exactComponent.ExactMatchPOI(m_viewModel.CurPOI);
            GlobalProgressIndicator.Increment();
        }

        /// <summary>
        /// On cancellation the more-info button comes back so the user can retry, and no message is
        /// shown. The handlers are detached so later matches started elsewhere on the shared
        /// component do not reach this page.
        /// </summary>
        private void OnAsyncExactCancelled(object sender, EventArgs e)
        {
            Dispatcher.BeginInvoke((Action)(() =>
            {
                this.MoreInfoButton.Visibility = Visibility.Visible;
                this.MoreInfoProgressBar.Visibility = Visibility.Collapsed;
            }));
            ExactMatchComponent exactComponent = m_mapPanel.ExactMatchComponent;
            exactComponent.AsyncExactSucessed -= OnAsyncExactSucessed;
            exactComponent.AsyncExactFailed -= OnAsyncExactFailed;
            exactComponent.AsyncExactCancelled -= OnAsyncExactCancelled;
            GlobalProgressIndicator.Decrement();
        }

        /// <summary>
        /// On failure the handlers are detached and the progress count is released first. Then the
        /// Timeout message is shown on the UI thread for every failure, and the button is restored
        /// for another try.
        /// </summary>
        private void OnAsyncExactFailed(object sender, EventArgs e)
        {
            ExactMatchComponent exactComponent = m_mapPanel.ExactMatchComponent;
            exactComponent.AsyncExactSucessed -= OnAsyncExactSucessed;
            exactComponent.AsyncExactFailed -= OnAsyncExactFailed;
            exactComponent.AsyncExactCancelled -= OnAsyncExactCancelled;
            GlobalProgressIndicator.Decrement();
            // UI changes go through Dispatcher.BeginInvoke, so this handler can be raised off the
            // UI thread.
            Dispatcher.BeginInvoke((Action)(() =>
            {
                this.RequestFailureMessageBar.ShowMessage(RequestExceptionMessage.Timeout);
                this.MoreInfoButton.Visibility = Visibility.Visible;
                this.MoreInfoProgressBar.Visibility = Visibility.Collapsed;
            }));
        }

        /// <summary>
        /// On success the button stays collapsed because the POI now has its detail. The lambda
        /// captures exactComponent, so MatchPOI is read when the dispatched action runs, not when
        /// the event fires.
        /// </summary>
        private void OnAsyncExactSucessed(object sender, EventArgs e)
        {
            ExactMatchComponent exactComponent = m_mapPanel.ExactMatchComponent;
            exactComponent.AsyncExactSucessed -= OnAsyncExactSucessed;
            exactComponent.AsyncExactFailed -= OnAsyncExactFailed;
            exactComponent.AsyncExactCancelled -= OnAsyncExactCancelled;
            GlobalProgressIndicator.Decrement();
            Dispatcher.BeginInvoke((Action)(() =>
            {
                this.MoreInfoButton.Visibility = Visibility.Collapsed;
                this.MoreInfoProgressBar.Visibility = Visibility.Collapsed;
                m_viewModel.CurPOI = exactComponent.MatchPOI;
            }));
        }

        /// <summary>
        /// While the XNA map is running, the back key returns to the detail view and does not leave
        /// the page, because e.Cancel is set to true.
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

        /// <summary>
        /// After returning from tombstone, the page redirects to the main map page and skips all
        /// setup, so m_mapPanel and m_viewModel stay unset. OnNavigatedFrom checks the same flag
        /// and clears it.
        /// </summary>
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            if (GlobalPhoneResource.IsTombBack)
            {
                NavigationServiceEx.NavigatedToMainMapPage(this.NavigationService);
                return;
            }
            m_mapPanel = MapPanel.GetInstance();
            m_mapPanel.OnNavigatedTo(this, e);
            // Only navigations started inside the app set the page up again. Returning from a
            // launcher such as the phone call task keeps the current state.
            if (e.IsNavigationInitiator)
            {
                NavigateToComponentRegister();
                switch (e.NavigationMode)
                {
                    // A fresh visit builds a new view model from NavigationParameter.POI. If that
                    // POI already has detail, the more-info button is hidden.
                    case NavigationMode.New:
                    case NavigationMode.Forward:
                        {
                            Microsoft.Phone.Shell.SystemTray.ProgressIndicator = GlobalProgressIndicator.Current;
                            m_viewModel = new POIDetailPageViewModel(NavigationParameter.POI, m_mapPanel.POIComponent);
                            this.DataContext = m_viewModel;
                            if (NavigationParameter.POI.HasDetail)
                            {
                                this.MoreInfoButton.Visibility = Visibility.Collapsed;
                            }
                            break;
                        }
                    // On a Back or Refresh return the existing view model is kept. If the map was
                    // left running, the current POI is shown on it again and the back-forward
                    // component stays disabled.
                    default:
                        {
                            if (m_mapPanel.XNAPageFramework.IsRunning)
                            {
                                m_mapPanel.POIComponent.SetDisplayPOI(m_viewModel.CurPOI);
                                m_mapPanel.BackForwardComponent.Enabled = false;
                                break;
                            }
                            break;
                        }
                }
            }
            base.OnNavigatedTo(e);
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            // The flag is cleared here and the method returns before m_mapPanel is used, because
            // OnNavigatedTo returned before assigning it.
            if (GlobalPhoneResource.IsTombBack)
            {
                GlobalPhoneResource.IsTombBack = false;
                return;
            }
            m_mapPanel.OnNavigatedFrom(e);
            if (e.IsNavigationInitiator)
            {
                if (m_viewModel != null)
                {
                    // The null check covers the quick-return path, which has already aborted,
                    // disposed and cleared the view model.
                    m_viewModel.Abort();
                }

                // 判断当前要导航到的页面，来选择是否保留该搜索历史
                switch (e.NavigationMode)
                {
                    case NavigationMode.New:
                    case NavigationMode.Forward:
                        {
                            // The POI name and the view model's around result are passed on as the
                            // header and detail for the page being opened.
                            if (m_viewModel != null)
                            {
                                NavigationParameter.AroundResultHeader = this.m_viewModel.CurPOI.PoiName;
                                NavigationParameter.AroundResultDetail = this.m_viewModel.AroundResult;
                            }
                            break;
                        }
                    case NavigationMode.Back:
                        {
                            //提前回收地图上的气泡
                            m_mapPanel.BubbleComponent.BreakCurrentBubble();
                            // Leaving backwards also calls GlobalCount.RemoveDetail, after the
                            // bubble has been broken.
                            GlobalCount.RemoveDetail();
                            break;
                        }
                    default:
                        break;
                }
                // Mirrors NavigateToComponentRegister, so OnPOIHitted stays attached at most once
                // for each in-app visit.
                NavigateFromComponentUnregister();
            }
            base.OnNavigatedFrom(e);
        }

        #region MapPanel.IMapPanelPage 成员

        /// <summary>
        /// Explicit interface members: they hand the panel this page and its named elements.
        /// </summary>
        Microsoft.Phone.Controls.PhoneApplicationPage MapPanel.IMapPanelPage.Page
        {
            get { return this; }
        }

        Panel MapPanel.IMapPanelPage.LayoutRoot
        {
            get { return LayoutRoot; }
        }

        /// <summary>
        /// Both of these flags are constant true for this page.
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
        /// Plain storage for the interface; no code in this class reads or writes it.
        /// </summary>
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

        /// <summary>
        /// On the UI thread, releases one progress count and opens the around-result list page.
        /// </summary>
        private void OnLoadingDataCompleted()
        {
            Dispatcher.BeginInvoke((Action)(() =>
            {
                GlobalProgressIndicator.Decrement();
                NavigationServiceEx.NavigatedToAroundResultListPage(this.NavigationService);
                AroundButton.Visibility = this.Visibility;
            }));
        }

        /// <summary>
        /// A Canceled message is passed over quietly; any other request failure message is shown in
        /// the message bar.
        /// </summary>
        private void OnLoadingDataFailed(object sender, RequestExceptionEventArgs e)
        {
            Dispatcher.BeginInvoke((Action)(() =>
            {
                GlobalProgressIndicator.Decrement();
                AroundButton.Visibility = this.Visibility;
                if (e.Message != RequestExceptionMessage.Canceled)
                {
                    this.RequestFailureMessageBar.ShowMessage(e.Message);
                }
            }));
        }

        /// <summary>
        /// Toggles the view. If the map is running it goes back to the detail pivot. Otherwise it
        /// hides the pivot, shows the map overlays, marks and pops up the current POI, disables
        /// back-forward, and then starts the XNA framework.
        /// </summary>
        private void ApplicationBarIconButton_Click(object sender, EventArgs e)
        {
            if (m_mapPanel.XNAPageFramework.IsRunning)
            {
                SwitchSilverlight();
            }
            else
            {
                POIDetailPivotGrid.Visibility = Visibility.Collapsed;
                ViewTextBlock.Visibility = Visibility.Visible;
                BorderCanvas.Visibility = Visibility.Visible;
                DisplayButton.IconUri = new Uri("/Images/AppBar/appbar.transform.down.png", UriKind.Relative);
                m_mapPanel.POIComponent.SetDisplayPOI(m_viewModel.CurPOI);
                m_mapPanel.BackForwardComponent.Enabled = false;
                m_mapPanel.POIComponent.Popup(m_viewModel.CurPOI, true);
                m_mapPanel.XNAPageFramework.Run();
            }
        }

        #region 方法

        /// <summary>
        /// The Silverlight elements and the icon are restored at once. The map stops asynchronously
        /// with an empty callback, so nothing waits for the stop to finish.
        /// </summary>
        private void SwitchSilverlight()
        {
            this.ViewTextBlock.Visibility = Visibility.Collapsed;
            this.BorderCanvas.Visibility = Visibility.Collapsed;
            this.POIDetailPivotGrid.Visibility = Visibility.Visible;
            DisplayButton.IconUri = new Uri("/Images/AppBar/appbar.transform.up.png", UriKind.Relative);
            m_mapPanel.XNAPageFramework.AsyncStop(() =>
            {
                // do nothing
            });
        }

        #endregion

        #region 事件处理程序

        /// <summary>
        /// The view model is aborted, disposed and set to null before navigating to the main map.
        /// OnNavigatedFrom's null checks then skip it.
        /// </summary>
        private void TurnBackButtonClick(object sender, System.EventArgs e)
        {
            // 释放资源
            m_mapPanel.BubbleComponent.BreakCurrentBubble();
            m_viewModel.Abort();
            m_viewModel.Dispose();
            m_viewModel = null;

            NavigationServiceEx.NavigatedToMainMapPage(this.NavigationService);
        } 
        #endregion

        /// <summary>
        /// Called on each in-app navigation to the page; NavigateFromComponentUnregister undoes it
        /// when the page is left.
        /// </summary>
        private void NavigateToComponentRegister()
        {
            m_mapPanel.POIComponent.Enabled = true;
            m_mapPanel.POIComponent.POIHitted += new EventHandler<POIHittedEventArgs>(OnPOIHitted);
        }

        private void NavigateFromComponentUnregister()
        {
            m_mapPanel.POIComponent.Enabled = false;
            m_mapPanel.BackForwardComponent.Enabled = false;
            m_mapPanel.POIComponent.POIHitted -= new EventHandler<POIHittedEventArgs>(OnPOIHitted);
        }

        /// <summary>
        /// Tapping a POI on the map returns the user to the detail view.
        /// </summary>
        private void OnPOIHitted(object sender, POIHittedEventArgs e)
        {
            SwitchSilverlight();
        }

        #region 属性

        /// <summary>
        /// Assigned in OnNavigatedTo, so it is null before the first navigation to the page and
        /// after a tombstone redirect.
        /// </summary>
        private MapPanel m_mapPanel;

        /// <summary>
        /// Created on New or Forward navigation; CurPOI is replaced when an exact match succeeds,
        /// and the field is set to null by the quick-return menu item.
        /// </summary>
        private POIDetailPageViewModel m_viewModel;

        #endregion
    }
}
