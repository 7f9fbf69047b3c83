/*
 * Hosts the map's main page. On its first arrival the page gets the MapPanel singleton and
 * registers the view model creators that other pages use. It then either starts the XNA map
 * framework or, until the user accepts the terms, shows an acceptance popup with a simulated app
 * bar. Accepting writes an empty marker file to isolated storage, so later launches skip the
 * popup. The app bar buttons and menu items only navigate through NavigationServiceEx or launch
 * phone tasks. Leaving the page stops pending exact-match work and hands off to MapPanel, but only
 * after acceptance, because the map is not started before then.
 */
using System;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Tasks;
using Elnodor.LBS.Version;
using Rendarix.View.Common;
using static Rendarix.View.ValdeVex.MapPanel;
using Elnodor.WindowsPhone;

namespace Rendarix.View.ValdeVex
{
    public partial class MainMapPage : PhoneApplicationPage,IMapPanelPage
    {
        /// <summary>
        /// Name of the empty isolated-storage file whose presence records that the terms were
        /// accepted. OnNavigatedTo checks for it and OnAcceptePopupClosed creates it.
        /// </summary>
        private const string ACCEPT_FILENAME = "Accept";

        /// <summary>
        /// Assigned in OnNavigatedTo. InitializeViewModel and several handlers dereference it, so
        /// they depend on that assignment having run first.
        /// </summary>
        private MapPanel m_mapPanel;

        /// <summary>
        /// Re-entry counter for OnBackKeyPress, changed with Interlocked so that a second press
        /// made while the exit dialog is open is detected.
        /// </summary>
        private int m_count;

        private ApplicationBarIconButton SearchButton = new ApplicationBarIconButton() { IconUri = new Uri("/Images/AppBar/appbar.search.png", UriKind.RelativeOrAbsolute),Text = "搜索" };
        private ApplicationBarIconButton SearchBusButton = new ApplicationBarIconButton() { IconUri = new Uri("/Images/AppBar/appbar.bus.png", UriKind.RelativeOrAbsolute), Text = "查公交" };
        private ApplicationBarIconButton RouteButton = new ApplicationBarIconButton() { IconUri = new Uri("/Images/AppBar/appbar.route.png", UriKind.RelativeOrAbsolute), Text = "规划路线" };
        private ApplicationBarIconButton FeedbackButton = new ApplicationBarIconButton() { IconUri = new Uri("/Images/AppBar/appbar.feedback.png", UriKind.RelativeOrAbsolute), Text = "反馈意见" };

        private ApplicationBarMenuItem DebugMenuItem = new ApplicationBarMenuItem() {  Text = "Debug设置"};
        private ApplicationBarMenuItem CollectionMenuItem = new ApplicationBarMenuItem() { Text = "收藏夹" };
        private ApplicationBarMenuItem SettingMenuItem = new ApplicationBarMenuItem() { Text = "设置" };
        private ApplicationBarMenuItem AboutMenuItem = new ApplicationBarMenuItem() { Text = "帮助" };
        private ApplicationBarMenuItem CommendToFriendMenuItem = new ApplicationBarMenuItem() { Text = "分享软件" };
        private ApplicationBarMenuItem CheckUpdateMenuItem = new ApplicationBarMenuItem() { Text = "检查更新"};

        public MainMapPage()
        {
            InitializeComponent();

            // Stores the shared XNA graphics device globally during construction, before any
            // navigation reaches this page.
            InitializeDevice();

            SearchButton.Click += OnSearchButtonClick;
            SearchBusButton.Click += OnSearchBusButtonClick;
            RouteButton.Click += OnRouteButtonClick;
            FeedbackButton.Click += OnFeedbackButtonClick;

            DebugMenuItem.Click += OnDebugMenuItemClick;
            CollectionMenuItem.Click += OnCollectionMenuItemClick;
            CommendToFriendMenuItem.Click += OnCommendToFriendMenuItemClick;
            SettingMenuItem.Click += OnSettingMenuItemClick;
            AboutMenuItem.Click += OnAboutMenuItemClick;
            CheckUpdateMenuItem.Click += OnCheckUpdateMenuItemClick;
            // Buttons are added in this order, so the bar shows search, route, bus and then
            // feedback.
            ApplicationBar.Buttons.Add(SearchButton);
            ApplicationBar.Buttons.Add(RouteButton);
            ApplicationBar.Buttons.Add(SearchBusButton);

            ApplicationBar.Buttons.Add(FeedbackButton);
            ApplicationBar.MenuItems.Add(CollectionMenuItem);
            ApplicationBar.MenuItems.Add(SettingMenuItem);
            ApplicationBar.MenuItems.Add(CommendToFriendMenuItem);
            ApplicationBar.MenuItems.Add(AboutMenuItem);
        }

        private void InitializeDevice()
        {
            GlobalXNAResource.GraphicsDevice = Microsoft.Xna.Framework.SharedGraphicsDeviceManager.Current.GraphicsDevice;
        }

        /// <summary>
        /// Registers creators so that the shared base classes in Rendarix.View.Common build this
        /// project's view models. The favorite and feedback components come from m_mapPanel, so
        /// this must run after OnNavigatedTo assigns it.
        /// </summary>
        private void InitializeViewModel()
        {
            PackAwayPageViewModel.PackAwayPageViewModelCreator packAwayPageViewModelCreator = new PackAwayPageViewModel.PackAwayPageViewModelCreator();
            packAwayPageViewModelCreator.FavoriteComponent = m_mapPanel.FavoriteComponent;
            packAwayPageViewModelCreator.FavoriteGroupComponent = m_mapPanel.FavoriteGroupComponent;
            PackAwayPageViewModelBase.Creator = packAwayPageViewModelCreator;

            UpdatePageViewModel.UpdatePageViewModelCreator updatePageViewModelCreator = new UpdatePageViewModel.UpdatePageViewModelCreator();
            UpdatePageViewModelBase.Creator = updatePageViewModelCreator;

            FeedBackPageViewModelBase.Creator.FeedBackComponent = m_mapPanel.FeedBackComponent;
        }

        private void NavigateToComponentRegister()
        {
        }

        private void NavigateFromComponentUnregister()
        {
        }

        private void OnSearchButtonClick(object sender, EventArgs e)
        {
            NavigationServiceEx.NavigatedToNameSearchPage(NavigationService);
        }

        private void OnSearchBusButtonClick(object sender, EventArgs e)
        {
            NavigationServiceEx.NavigatedToVehicleSearchPage(NavigationService);
        }

        private void OnFeedbackButtonClick(object sender, EventArgs e)
        {
            NavigationServiceEx.NavigatedToFeedbackPage(NavigationService);
        }

        private void OnRouteButtonClick(object sender, EventArgs e)
        {
            NavigationServiceEx.NavigatedToRouteResultPage(NavigationService);
        }

        private void OnDebugMenuItemClick(object sender, EventArgs e)
        {
            NavigationServiceEx.NavigatedToDebugPage(NavigationService);
        }

        private void OnCollectionMenuItemClick(object sender, EventArgs e)
        {
            NavigationServiceEx.NavigatedToFavoritePage(NavigationService);
        }

        private void OnCommendToFriendMenuItemClick(object sender, EventArgs e)
        {
            // Opens the SMS composer with a prefilled recommendation text and no recipient, so the
            // user chooses one.
            SmsComposeTask smsComposeTask = new SmsComposeTask();
            string s = "我正在用悠悠手机地图，一款免费的手机地图，用起来非常方便！向你推荐一下，下载地址 http://www.mapapp.example/download?type=map";
            smsComposeTask.Body = s;
            smsComposeTask.To = null;
            smsComposeTask.Show();
        }

        private void OnSettingMenuItemClick(object sender, EventArgs e)
        {
            NavigationServiceEx.NavigatedToSystemSettingPage(NavigationService);
        }

        private void OnAboutMenuItemClick(object sender, EventArgs e)
        {
            NavigationServiceEx.NavigatedToVersionPage(NavigationService);
        }

        private void OnCheckUpdateMenuItemClick(object sender, EventArgs e)
        {
            // Shows the global progress indicator while the check runs. The callback decrements it
            // for every result, which keeps each Increment paired with a Decrement.
            GlobalProgressIndicator.Increment();
            m_mapPanel.VersionChecker.CheckVersion(result =>
                {
                    GlobalProgressIndicator.Decrement();
                    // This callback reports only the no-upgrade case and does nothing more when an
                    // upgrade is available. The message box is posted through
                    // Dispatcher.BeginInvoke so it appears on the UI thread, whatever thread
                    // delivers the result.
                    if (!result.Upgrade)
				    {
					    Dispatcher.BeginInvoke(() =>
						    {
							    MessageBox.Show("", "未检测到新的版本！", MessageBoxButton.OK);
						    });
				    }
			});
        }

        private void ClearBackStack()
        {
            GlobalSilverlightResource.ClearBackStack(NavigationService);
        }

        #region 页面行为

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            // After a restore from tombstoning, the page redirects to the main page and returns
            // early. That skips MapPanel setup and base.OnNavigatedTo; OnNavigatedFrom then clears
            // the flag.
            if (GlobalPhoneResource.IsTombBack)
            {
                NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.RelativeOrAbsolute));
                return;
            }

            // MapPanel binds to this page through IMapPanelPage before the mode-specific setup
            // below uses it.
            m_mapPanel = MapPanel.GetInstance();
            m_mapPanel.OnNavigatedTo(this, e);

            GlobalCount.ClearCount();
            if (e.IsNavigationInitiator)
            {
                NavigateToComponentRegister();
            }
            switch (e.NavigationMode)
            {
                // New and Forward navigation get the full setup. The back stack is cleared so this
                // page becomes the root, the view model creators are registered, and a fresh
                // MainMapPageViewModel becomes the DataContext.
                case NavigationMode.New:
                case NavigationMode.Forward:
                    {
                        ClearBackStack();
                        InitializeViewModel();
                        // The shared indicator is attached to this page's tray and then reset, so
                        // it starts from a clean state here.
                        SystemTray.ProgressIndicator = GlobalProgressIndicator.Current;
                        GlobalProgressIndicator.Reset();
                        this.DataContext = new MainMapPageViewModel();
                        using (IsolatedStorageFile isolatedStorage = IsolatedStorageFile.GetUserStoreForApplication())
                        {
                            // The marker file means the terms were accepted earlier. The popup
                            // stays closed, the app bar appears and the XNA map starts.
                            // Orientation is locked to portrait, and the system tray is shown or
                            // hidden by the two callbacks passed to SyncOrientation.
                            if (isolatedStorage.FileExists(ACCEPT_FILENAME))
                            {
                                AcceptStatus.Accepted = true;
                                AcceptPopup.IsOpen = false;
                                ApplicationBar.IsVisible = true;
                                m_mapPanel.XNAPageFramework.Run();
                                PageOrientationManager.SupportedOrientations = SupportedPageOrientation.Portrait;
                                PageOrientationManager.SyncOrientation(this, () =>
                                {
                                    SystemTray.IsVisible = true;
                                }, () =>
                                {
                                    SystemTray.IsVisible = false;
                                });
                            }
                            else
                            {
                                // Without the marker file the real app bar is hidden and
                                // SimulateAppBar is painted to match it. It uses the light brush
                                // when the dark-theme visibility resource is Collapsed and the
                                // normal brush when it is Visible.
                                AcceptStatus.Accepted = false;
                                AcceptPopup.IsOpen = true;
                                ApplicationBar.IsVisible = false;
                                switch ((Visibility)Resources["PhoneDarkThemeVisibility"])
                                {
                                    case Visibility.Collapsed:
                                        SimulateAppBar.Background = (this.Resources["GlobalXamlTheme"] as GlobalXamlTheme).AppBarLightBrush;
                                        break;
                                    case Visibility.Visible:
                                        SimulateAppBar.Background = (this.Resources["GlobalXamlTheme"] as GlobalXamlTheme).AppBarBrush;
                                        break;
                                }
                            }
                            // This break sits inside the using block, so the isolated-storage
                            // handle is disposed as control leaves the switch.
                            break;
                        }
                    }
                // Returning to the page only resynchronizes orientation and the system tray. The
                // view model and map state set up on the first arrival are kept.
                case NavigationMode.Back:
                default:
                    {
                        PageOrientationManager.SyncOrientation(this, () =>
                        {
                            SystemTray.IsVisible = true;
                        }, () =>
                        {
                            SystemTray.IsVisible = false;
                        });
                        break;
                    }
            }

            base.OnNavigatedTo(e);
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            // Consumes the tombstone flag that caused the redirect in OnNavigatedTo, so the next
            // navigation runs normally.
            if (GlobalPhoneResource.IsTombBack)
            {
                GlobalPhoneResource.IsTombBack = false;
                return;
            }

            // Map teardown is skipped until the terms are accepted, because this page does not
            // start the XNA framework before then.
            if (AcceptStatus.Accepted)
            {
                m_mapPanel.ExactMatchComponent.Abort();

                if (e.IsNavigationInitiator)
                {
                    NavigateFromComponentUnregister();
                }

                m_mapPanel.OnNavigatedFrom(e);
            }

            base.OnNavigatedFrom(e);
        }

        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            // Only the first press shows the exit confirmation. Choosing OK lets the back
            // navigation proceed, and Cancel sets e.Cancel. Any press that arrives while the
            // counter is above one is simply cancelled.
            if(System.Threading.Interlocked.Increment(ref this.m_count) == 1)
            {
                try
                {
                    e.Cancel = !(MessageBox.Show(AppStrings.ExitAlertMessage, AppStrings.ExitAlertCaption, MessageBoxButton.OKCancel) == MessageBoxResult.OK);
                }
                catch
                {

                }
                // Reset after the dialog closes, or after it throws, so the next press asks again.
                // If MessageBox.Show throws, e.Cancel keeps the value it had on entry.
                this.m_count = 0;
            }
            else
            {
                e.Cancel = true;
            }
            base.OnBackKeyPress(e);
        }

        #endregion

        #region IMapPanelPage

        PhoneApplicationPage IMapPanelPage.Page
        {
            get { return this; }
        }

        Panel IMapPanelPage.LayoutRoot
        {
            get { return LayoutRoot; }
        }

        /// <summary>
        /// Both flags report true to MapPanel for this page.
        /// </summary>
        bool IMapPanelPage.AutoModifyApplication
        {
            get { return true; }
        }

        bool IMapPanelPage.AutoModifySystemtray
        {
            get { return true; }
        }

        /// <summary>
        /// Plain storage that the interface exposes for MapPanel to read and write; this page never
        /// reads or sets it.
        /// </summary>
        bool IMapPanelPage.LastXNARunState
        {
            get;
            set;
        }

        TextBlock IMapPanelPage.ViewTextBlock
        {
            get { return ViewTextBlock; }
        }

        Border IMapPanelPage.OutsideBorder
        {
            get { return OutsideBorder; }
        }

        Border IMapPanelPage.InsideBorder
        {
            get { return InsideBorder; }
        }

        TextBlock IMapPanelPage.BorderTextBlock
        {
            get { return BorderTextBlock; }
        }

        #endregion

        /// <summary>
        /// The popup's Closed handler is attached before IsOpen is set to false, so closing the
        /// popup triggers OnAcceptePopupClosed. That block runs later on the dispatcher, while the
        /// portrait lock below applies at once.
        /// </summary>
        private void OnAcceptButtonClick(object sender, RoutedEventArgs e)
        {
            Dispatcher.BeginInvoke(() =>
            {
                AcceptPopup.Closed += OnAcceptePopupClosed;
                AcceptStatus.Accepted = true;
                AcceptPopup.IsOpen = false;
            });
            PageOrientationManager.SupportedOrientations = SupportedPageOrientation.Portrait;
            PageOrientationManager.SyncOrientation(this, () =>
            {
                SystemTray.IsVisible = true;
            }, () =>
            {
                SystemTray.IsVisible = false;
            });
        }

        private void OnAcceptePopupClosed(object sender, EventArgs e)
        {
            // Detached first so that each subscription made in OnAcceptButtonClick fires only
            // once.
            AcceptPopup.Closed -= OnAcceptePopupClosed;
            using (IsolatedStorageFile isolatedStorage = IsolatedStorageFile.GetUserStoreForApplication())
            {
                // Creates the empty marker file that OnNavigatedTo checks on later visits. The
                // stream is closed at once because only the file's existence matters.
                IsolatedStorageFileStream stream = isolatedStorage.CreateFile(ACCEPT_FILENAME);

                stream.Close();
            }
            // Mirrors the accepted branch of OnNavigatedTo: the app bar is shown and the XNA map
            // is started.
            ApplicationBar.IsVisible = true;
            m_mapPanel.XNAPageFramework.Run();
        }

        /// <summary>
        /// Each of the three link handlers opens its page in the phone's browser through
        /// WebBrowserTask.
        /// </summary>
        private void OnPrivacyProtectClick(object sender, RoutedEventArgs e)
        {
            WebBrowserTask task = new WebBrowserTask();
            task.Uri = new Uri("http://www.mapapp.example/privacy-policy", UriKind.Absolute);
            task.Show();
        }

        private void OnServiceClauseClick(object sender, RoutedEventArgs e)
        {
            WebBrowserTask task = new WebBrowserTask();
            task.Uri = new Uri("http://www.mapapp.example/service-terms", UriKind.Absolute);
            task.Show();
        }

        private void OnPrivacyPolicyClick(object sender, RoutedEventArgs e)
        {
            WebBrowserTask task = new WebBrowserTask();
            task.Uri = new Uri("http://www.mapapp.example/privacy-policy", UriKind.Absolute);
            task.Show();
        }
    }
}
