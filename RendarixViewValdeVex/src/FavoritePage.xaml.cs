/*
 * Runs a Windows Phone page that lists favourites and history in a pivot and can hand the screen
 * over to the shared MapPanel's XNA map view. On each navigation it takes the MapPanel singleton,
 * builds a FavoritePageViewModel from the panel's favourite and group components, and sets it as
 * DataContext. Edits to items or groups go through that view model, and ReloadDataContext then
 * rebuilds it. SwitchXNA and SwitchSilverlight swap the visible layer, the app bar and the XNA run
 * state, and the back key first undoes whichever overlay is open. While the page is the navigation
 * initiator it subscribes to the back/forward component's step events and routes them to the
 * selected pivot's component.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Elnodor.LBS.View;
using Elnodor.WindowsPhone;
using Microsoft.Phone.Tasks;
using Rendarix.View.Common;
using System.Windows.Media.Animation;
using System.Windows.Input;

namespace Rendarix.View.ValdeVex
{
    public partial class FavoritePage : PhoneApplicationPage, MapPanel.IMapPanelPage
    {
        #region fields and properties
        /// <summary>
        /// The icon of this toggle button is swapped between the up and down images by
        /// SwitchSilverlight and SwitchXNA, so it reflects which layer is showing.
        /// </summary>
        private ApplicationBarIconButton DisplayButton = new ApplicationBarIconButton() { IconUri = new Uri("/Images/AppBar/appbar.transform.up.png", UriKind.Relative), Text = "切换显示" };
        private ApplicationBarMenuItem AddGroupMenuItem = new ApplicationBarMenuItem() { Text = "增加分组" };
        /// <summary>
        /// TurnBackMenuItem is meant to stay the last menu item: AddGroupMenuItemToApplicationBar
        /// takes it out and re-adds it after AddGroupMenuItem.
        /// </summary>
        private ApplicationBarMenuItem TurnBackMenuItem = new ApplicationBarMenuItem() { Text = "快速返回" };

        /// <summary>
        /// Set by the favourite list's group-view handlers when the group view opens; the closing
        /// handler scrolls it, and the hide animation's completion closes it and clears it.
        /// </summary>
        private LongListSelector m_currentFSelector = null;
        /// <summary>
        /// Same role as m_currentFSelector, but for the history list's group-view handlers.
        /// </summary>
        private LongListSelector m_currentHSelector = null;
        private MapPanel m_mapPanel;
        private FavoritePageViewModel m_viewModel;

        /// <summary>
        /// Chooses what the group popup's confirm does: true renames m_oldGroupName, false inserts
        /// a new group. Only groupNameEdit_Click sets it to true, and AddGroupMenuItem_Click resets
        /// it.
        /// </summary>
        private Boolean m_IsEditGroupName = false;
        private String m_oldGroupName = null;

        /// <summary>
        /// Context menu of the last held favourite or history item, kept so OnBackKeyPress can
        /// close it.
        /// </summary>
        private ContextMenu CurrContextMenu
        {
            get;
            set;
        }
        #endregion
        public FavoritePage()
        {
            // The app bar items are attached after InitializeComponent. TurnBackMenuItem is added
            // last, so the menu starts as AddGroup, then TurnBack.
            InitializeComponent();
            this.DisplayButton.Click += new EventHandler(ApplicationBarIconButton_Click);
            this.AddGroupMenuItem.Click += new EventHandler(AddGroupMenuItem_Click);
            this.ApplicationBar.Buttons.Add(this.DisplayButton);
            this.ApplicationBar.MenuItems.Add(this.AddGroupMenuItem);
            TurnBackMenuItem.Click += new EventHandler(TurnBackButtonClick);
            this.ApplicationBar.MenuItems.Add(TurnBackMenuItem);

        }
        void TurnBackButtonClick(object sender, EventArgs e)
        {
            NavigationServiceEx.NavigatedToMainMapPage(NavigationService);
        }

        void OnFavoriteItemHold(object sender, System.Windows.Input.GestureEventArgs e)
        {
            // Holding an item only records its menu; the menu itself is opened by the
            // ContextMenuService.
            CurrContextMenu = ContextMenuService.GetContextMenu(sender as Button);
        }

        void OnHistoryItemHold(object sender, System.Windows.Input.GestureEventArgs e)
        {
            CurrContextMenu = ContextMenuService.GetContextMenu(sender as StackPanel);
        }

        void ReloadDataContext()
        {
            // A fresh view model replaces the old one, and DataContext is reassigned so every
            // binding re-reads the rebuilt favourite categories. Each item or group edit ends
            // here.
            m_viewModel = new FavoritePageViewModel(m_mapPanel.FavoriteComponent, m_mapPanel.FavoriteGroupComponent);
            m_viewModel.ReloadFavoriteCategory(m_mapPanel.FavoriteComponent);
            DataContext = m_viewModel;
        }

        void OnFavoriteItemClick(object sender, EventArgs e)
        {
            // The tapped item's bubble is popped up on the map before switching to the XNA view,
            // so the map opens on that favourite.
            m_mapPanel.FavoriteComponent.PopupBubble((sender as Button).DataContext as Elnodor.LBS.Favorites.FavoriteItem);
            SwitchXNA();
        }

        private void OnEditMenuItemClick(object sender, RoutedEventArgs e)
        {
            MenuItem item = (MenuItem)sender;
            // The item is handed to the next page through the static NavigationParameter rather
            // than the query string.
            NavigationParameter.FavoriteItem = (Elnodor.LBS.Favorites.FavoriteItem)item.DataContext;
            NavigationServiceEx.NavigatedToPackAwayPage(NavigationService);
        }

        private void OnDeleteMenuItemClick(object sender, RoutedEventArgs e)
        {
            MenuItem item = (MenuItem)sender;
            Elnodor.LBS.Favorites.FavoriteItem fItem = (Elnodor.LBS.Favorites.FavoriteItem)item.DataContext;
            // The item is removed through the current view model's Favorite, and the view model is
            // then rebuilt so the list shows the change.
            m_viewModel.Favorite.Remove(fItem);
            ReloadDataContext();
        }

        private void addGroup_Click(object sender, RoutedEventArgs e)
        {
            String GroupName = groupTextBox.Text;
            // A null, empty or whitespace-only name returns at once, leaving the popup open and
            // the app bar hidden.
            if (String.IsNullOrEmpty(GroupName) || String.IsNullOrWhiteSpace(GroupName))
            {
                return;
            }
            else
            {
                if (m_IsEditGroupName)
                {
                    m_viewModel.EditWholeGroup(m_oldGroupName, GroupName);
                }
                else
                {
                    m_viewModel.InsertGroupName(GroupName);
                }
                // Closing the popup also clears the text box. The app bar hidden by
                // AddGroupMenuItem_Click is shown again before the data reload.
                PopUpIsOpen = false;
                groupTextBox.Text = String.Empty;
                this.ApplicationBar.IsVisible = true;
                ReloadDataContext();
            }
        }

        private void groupNameEdit_Click(object sender, RoutedEventArgs e)
        {
            // Rename mode: the popup is filled with the group's current name, and that name is
            // remembered as the key for EditWholeGroup.
            m_IsEditGroupName = true;
            PopUpIsOpen = true;
            MenuItem item = (MenuItem)sender;
            FavoriteInCategory fine = (FavoriteInCategory)item.DataContext;
            String selectGroupName = fine.FavoriteType;
            groupTextBox.Text = selectGroupName;
            m_oldGroupName = selectGroupName;
            groupTextBox.Focus();
            // A selection of length 0 at the end of the text puts the caret after the name. For
            // example, with "Home", Select(4, 0) places it after the last letter.
            groupTextBox.Select(selectGroupName.Length, 0);
        }

        private void groupNameDelete_Click(object sender, RoutedEventArgs e)
        {
            // The whole group is removed only after the user confirms with OK; Cancel leaves
            // everything unchanged.
            MessageBoxResult result = MessageBox.Show(string.Empty, "确认删除数据吗？", MessageBoxButton.OKCancel);
            if (result == MessageBoxResult.OK)
            {
                MenuItem item = (MenuItem)sender;
                FavoriteInCategory fine = (FavoriteInCategory)item.DataContext;
                String selectGroupName = fine.FavoriteType;
                m_viewModel.RemoveWholeGroup(selectGroupName);
                ReloadDataContext();
            }
        }

        /// <summary>
        /// Keeps the border as wide as the page whenever its size changes.
        /// </summary>
        void OnBorderSizeChanged(object sender, SizeChangedEventArgs e)
        {
            (sender as Border).Width = ActualWidth;
        }

        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            // The three checks are independent, so one press can close the popup, leave the XNA
            // view and close a context menu together. Navigation away happens only when none of
            // them applied.
            if (groupNamePopup.IsOpen)
            {
                PopUpIsOpen = false;
                this.ApplicationBar.IsVisible = true;
                e.Cancel = true;
            }
            // While the map is showing, back returns to the list instead of leaving the page.
            if (m_mapPanel.XNAPageFramework.IsRunning)
            {
                this.SwitchSilverlight();
                e.Cancel = true;
            }
            if (CurrContextMenu != null && CurrContextMenu.IsOpen)
            {
                CurrContextMenu.IsOpen = false;
                e.Cancel = true;
            }
            base.OnBackKeyPress(e);
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            // After a tombstone return the page skips all setup and redirects to the main map
            // page; OnNavigatedFrom then clears the flag and skips teardown.
            if (GlobalPhoneResource.IsTombBack)
            {
                NavigationServiceEx.NavigatedToMainMapPage(NavigationService);
                return;
            }
            this.m_mapPanel = MapPanel.GetInstance();
            // The page registers with the MapPanel before building its view model, because the
            // view model is built from the panel's components.
            this.m_mapPanel.OnNavigatedTo(this, e);

            switch (e.NavigationMode)
            {
                case NavigationMode.New:
                case NavigationMode.Refresh:
                    // New and Refresh navigations show the global progress indicator in the system
                    // tray.
                    SystemTray.ProgressIndicator = GlobalProgressIndicator.Current;
                    break;
                case NavigationMode.Back:
                default:
                    // On a return, back/forward stepping is enabled only when there are at least
                    // two favourites. The count comes from the view model kept from the earlier
                    // visit, since a new one is built just below.
                    if (e.IsNavigationInitiator)
                    {
                        this.m_mapPanel.BackForwardComponent.Enabled = this.m_viewModel.Favorite.FavoriteItems.Count > 1;
                    }
                    break;
            }
            // Every navigation builds a new view model, so favourites changed on other pages
            // appear here.
            this.m_viewModel = new FavoritePageViewModel(this.m_mapPanel.FavoriteComponent, this.m_mapPanel.FavoriteGroupComponent);
            this.DataContext = this.m_viewModel;

            // Subscribing only when this page initiated the navigation matches
            // NavigateFromComponentUnregister, which runs under the same condition in
            // OnNavigatedFrom.
            if (e.IsNavigationInitiator)
            {
                this.NavigateToComponentRegister();
            }
            base.OnNavigatedTo(e);
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            if (GlobalPhoneResource.IsTombBack)
            {
                // The flag is cleared here, so only one round trip is skipped and later
                // navigations run the full setup and teardown.
                GlobalPhoneResource.IsTombBack = false;
                return;
            }

            // The MapPanel is released before the component handlers are unsubscribed.
            this.m_mapPanel.OnNavigatedFrom(e);
            if (e.IsNavigationInitiator)
            {
                NavigationMode mode = e.NavigationMode;
                if (mode == NavigationMode.Back)
                {
                    //返回操作，断掉气泡的引用。
                    this.m_mapPanel.BubbleComponent.BreakCurrentBubble();
                }
                // Unsubscribing also turns stepping off, so the back/forward component does not
                // stay enabled for the next page.
                this.NavigateFromComponentUnregister();
            }
            base.OnNavigatedFrom(e);
        }

        private void OnFavoriteResultListGroupViewOpened(object sender, GroupViewOpenedEventArgs e)
        {
            // The selector is remembered so the closing handler can scroll it and the completion
            // handler can close it.
            m_currentFSelector = sender as LongListSelector;
            //旋转进入动画
            IEasingFunction easingFunction = new QuadraticEase() { EasingMode = EasingMode.EaseOut };
            Storyboard worldIn = new Storyboard();
            ItemsControl control = e.ItemsControl;
            // Each realized container's first child Border swings its projection's RotationX from
            // -60 to 0 over 85 ms. Items without a container, or whose first child is not a
            // Border, are skipped. The animation needs a projection on each Border for the
            // storyboard target to work.
            foreach (object item in control.Items)
            {
                UIElement uiElement = control.ItemContainerGenerator.ContainerFromItem(item) as UIElement;
                if (uiElement != null)
                {
                    Border border = VisualTreeHelper.GetChild(uiElement, 0) as Border;
                    if (border != null)
                    {
                        DoubleAnimationUsingKeyFrames DAUKF = new DoubleAnimationUsingKeyFrames();
                        EasingDoubleKeyFrame UpFrame1 = new EasingDoubleKeyFrame();
                        UpFrame1.KeyTime = TimeSpan.FromMilliseconds(0);
                        UpFrame1.Value = -60;
                        UpFrame1.EasingFunction = easingFunction;
                        EasingDoubleKeyFrame UpFrame2 = new EasingDoubleKeyFrame();
                        UpFrame2.KeyTime = TimeSpan.FromMilliseconds(85);
                        UpFrame2.Value = 0;
                        UpFrame2.EasingFunction = easingFunction;
                        DAUKF.KeyFrames.Add(UpFrame1);
                        DAUKF.KeyFrames.Add(UpFrame2);
                        Storyboard.SetTargetProperty(DAUKF, new PropertyPath(PlaneProjection.RotationXProperty));
                        Storyboard.SetTarget(DAUKF, border.Projection);
                        worldIn.Children.Add(DAUKF);
                    }
                }
            }
            worldIn.Begin();
        }

        private void OnFavoriteResultListGroupViewClosing(object sender, GroupViewClosingEventArgs e)
        {
            // Cancelling the native close lets the page play its own swivel-out first. The actual
            // close happens in _swivelHideF_Completed.
            e.Cancel = true; //cancel to stop the native behavior

            // The chosen group is scrolled into place before the animation starts; dismissing
            // without a choice skips the scroll.
            if (e.SelectedGroup != null)
            {
                //scroll to the target category
                m_currentFSelector.ScrollToGroup(e.SelectedGroup);
            }
            //we'll close by ourselves
            Dispatcher.BeginInvoke(() =>
            {
                //旋转退出动画
                IEasingFunction easingFunction = new QuadraticEase() { EasingMode = EasingMode.EaseOut };
                Storyboard worldIn = new Storyboard();
                ItemsControl control = e.ItemsControl;
                // Each Border rotates from 0 to 90 degrees over 125 ms, turning the tiles edge-on
                // before the view closes.
                foreach (object item in control.Items)
                {
                    UIElement uiElement = control.ItemContainerGenerator.ContainerFromItem(item) as UIElement;
                    if (uiElement != null)
                    {
                        Border border = VisualTreeHelper.GetChild(uiElement, 0) as Border;
                        if (border != null)
                        {
                            DoubleAnimationUsingKeyFrames DAUKF = new DoubleAnimationUsingKeyFrames();
                            EasingDoubleKeyFrame UpFrame1 = new EasingDoubleKeyFrame();
                            UpFrame1.KeyTime = TimeSpan.FromMilliseconds(0);
                            UpFrame1.Value = 0;
                            UpFrame1.EasingFunction = easingFunction;
                            EasingDoubleKeyFrame UpFrame2 = new EasingDoubleKeyFrame();
                            UpFrame2.KeyTime = TimeSpan.FromMilliseconds(125);
                            UpFrame2.Value = 90;
                            UpFrame2.EasingFunction = easingFunction;
                            DAUKF.KeyFrames.Add(UpFrame1);
                            DAUKF.KeyFrames.Add(UpFrame2);
                            Storyboard.SetTargetProperty(DAUKF, new PropertyPath(PlaneProjection.RotationXProperty));
                            Storyboard.SetTarget(DAUKF, border.Projection);
                            worldIn.Children.Add(DAUKF);
                        }
                    }
                }
                // The group view is closed only after the swivel-out finishes.
                worldIn.Completed += new EventHandler(_swivelHideF_Completed);
                worldIn.Begin();
            });
        }



        void _swivelHideF_Completed(object sender, EventArgs e)
        {
            // The null check and the reset make a second completion do nothing once the view is
            // closed.
            if (m_currentFSelector != null)
            {
                m_currentFSelector.CloseGroupView();
                m_currentFSelector = null;
            }
        }

        private void OnHistoryResultListGroupViewClosing(object sender, GroupViewClosingEventArgs e)
        {
            // Same swivel-out flow as the favourite list, but it uses m_currentHSelector and
            // closes through _swivelHideH_Completed.
            e.Cancel = true; //cancel to stop the native behavior

            if (e.SelectedGroup != null)
            {
                //scroll to the target category
                m_currentHSelector.ScrollToGroup(e.SelectedGroup);
            }
            //we'll close by ourselves
            Dispatcher.BeginInvoke(() =>
            {
                //旋转退出动画
                IEasingFunction easingFunction = new QuadraticEase() { EasingMode = EasingMode.EaseOut };
                Storyboard worldIn = new Storyboard();
                ItemsControl control = e.ItemsControl;
                foreach (object item in control.Items)
                {
                    UIElement uiElement = control.ItemContainerGenerator.ContainerFromItem(item) as UIElement;
                    if (uiElement != null)
                    {
                        Border border = VisualTreeHelper.GetChild(uiElement, 0) as Border;
                        if (border != null)
                        {
                            DoubleAnimationUsingKeyFrames DAUKF = new DoubleAnimationUsingKeyFrames();
                            EasingDoubleKeyFrame UpFrame1 = new EasingDoubleKeyFrame();
                            UpFrame1.KeyTime = TimeSpan.FromMilliseconds(0);
                            UpFrame1.Value = 0;
                            UpFrame1.EasingFunction = easingFunction;
                            EasingDoubleKeyFrame UpFrame2 = new EasingDoubleKeyFrame();
                            UpFrame2.KeyTime = TimeSpan.FromMilliseconds(125);
                            UpFrame2.Value = 90;
                            UpFrame2.EasingFunction = easingFunction;
                            DAUKF.KeyFrames.Add(UpFrame1);
                            DAUKF.KeyFrames.Add(UpFrame2);
                            Storyboard.SetTargetProperty(DAUKF, new PropertyPath(PlaneProjection.RotationXProperty));
                            Storyboard.SetTarget(DAUKF, border.Projection);
                            worldIn.Children.Add(DAUKF);
                        }
                    }
                }
                worldIn.Completed += new EventHandler(_swivelHideH_Completed);
                worldIn.Begin();
            });
        }

        void _swivelHideH_Completed(object sender, EventArgs e)
        {
            // Closes the history group view once its swivel-out ends, then clears the selector so
            // a repeat completion does nothing.
            if (m_currentHSelector != null)
            {
                m_currentHSelector.CloseGroupView();
                m_currentHSelector = null;
            }
        }

        private void OnHistoryResultListGroupViewOpened(object sender, GroupViewOpenedEventArgs e)
        {
            // Same swivel-in as the favourite list: -60 to 0 degrees over 85 ms on each realized
            // item's Border.
            m_currentHSelector = sender as LongListSelector;
            //旋转进入动画
            IEasingFunction easingFunction = new QuadraticEase() { EasingMode = EasingMode.EaseOut };
            Storyboard worldIn = new Storyboard();
            ItemsControl control = e.ItemsControl;
            foreach (object item in control.Items)
            {
                UIElement uiElement = control.ItemContainerGenerator.ContainerFromItem(item) as UIElement;
                if (uiElement != null)
                {
                    Border border = VisualTreeHelper.GetChild(uiElement, 0) as Border;
                    if (border != null)
                    {
                        DoubleAnimationUsingKeyFrames DAUKF = new DoubleAnimationUsingKeyFrames();
                        EasingDoubleKeyFrame UpFrame1 = new EasingDoubleKeyFrame();
                        UpFrame1.KeyTime = TimeSpan.FromMilliseconds(0);
                        UpFrame1.Value = -60;
                        UpFrame1.EasingFunction = easingFunction;
                        EasingDoubleKeyFrame UpFrame2 = new EasingDoubleKeyFrame();
                        UpFrame2.KeyTime = TimeSpan.FromMilliseconds(85);
                        UpFrame2.Value = 0;
                        UpFrame2.EasingFunction = easingFunction;
                        DAUKF.KeyFrames.Add(UpFrame1);
                        DAUKF.KeyFrames.Add(UpFrame2);
                        Storyboard.SetTargetProperty(DAUKF, new PropertyPath(PlaneProjection.RotationXProperty));
                        Storyboard.SetTarget(DAUKF, border.Projection);
                        worldIn.Children.Add(DAUKF);
                    }
                }
            }
            worldIn.Begin();
        }

        /// <summary>
        /// These explicit interface members hand the page and its named XAML elements to the
        /// MapPanel.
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

        /// <summary>
        /// Holds the XNA run state stored and read back through the interface. The page's own code
        /// does not read it.
        /// </summary>
        private Boolean m_lastXNARunState = false;

        Boolean MapPanel.IMapPanelPage.LastXNARunState
        {
            get { return m_lastXNARunState; }
            set { m_lastXNARunState = value; }
        }

        TextBlock MapPanel.IMapPanelPage.ViewTextBlock
        {
            get { return this.ViewTextBlock; }
        }

        Border MapPanel.IMapPanelPage.OutsideBorder
        {
            get { return this.OutsideBorder; }
        }

        Border MapPanel.IMapPanelPage.InsideBorder
        {
            get { return this.InsideBorder; }
        }

        TextBlock MapPanel.IMapPanelPage.BorderTextBlock
        {
            get { return this.BorderTextBlock; }
        }

        /// <summary>
        /// Write-only: it opens or closes both popups together, and closing also clears the text
        /// box so a later rename or add starts clean.
        /// </summary>
        private bool PopUpIsOpen
        {
            set
            {
                screenPopup.IsOpen = value;
                groupNamePopup.IsOpen = value;
                if (value == false)
                {
                    groupTextBox.Text = string.Empty;
                }
            }
        }

        private void ApplicationBarIconButton_Click(object sender, EventArgs e)
        {
            // One button toggles between the two views based on whether the XNA framework is
            // running.
            if (m_mapPanel.XNAPageFramework.IsRunning)
            {
                this.SwitchSilverlight();
            }
            else
            {
                this.SwitchXNA();
            }
        }

        void AddGroupMenuItem_Click(object sender, EventArgs e)
        {
            // Opening the popup for a new group resets rename mode. The app bar stays hidden until
            // a valid name is confirmed or back closes the popup.
            m_IsEditGroupName = false;
            this.PopUpIsOpen = true;
            groupTextBox.Focus();
            this.ApplicationBar.IsVisible = false;
        }

        private void AddGroupMenuItemToApplicationBar()
        {
            // Restores AddGroupMenuItem without changing TurnBack's position. For example, after
            // SwitchXNA the menu is [TurnBack]; TurnBack is removed, AddGroup is added, then
            // TurnBack is re-added, giving [AddGroup, TurnBack]. The Contains check stops
            // duplicates.
            bool isTurnBack = false;
            if (this.ApplicationBar.MenuItems.Contains(TurnBackMenuItem))
            {
                this.ApplicationBar.MenuItems.Remove(TurnBackMenuItem);
                isTurnBack = true;
            }
            if (!this.ApplicationBar.MenuItems.Contains(this.AddGroupMenuItem))
            {
                this.ApplicationBar.MenuItems.Add(this.AddGroupMenuItem);
            }
            if (isTurnBack)
            {
                this.ApplicationBar.MenuItems.Add(TurnBackMenuItem);
            }
        }



        private void SwitchSilverlight()
        {
            // The map overlay is hidden, the pivot is shown, and the icon and group menu item are
            // restored.
            this.ViewTextBlock.Visibility = Visibility.Collapsed;
            this.BorderCanvas.Visibility = Visibility.Collapsed;
            this.FavoritePivot.Visibility = Visibility.Visible;
            this.DisplayButton.IconUri = new Uri("/Images/AppBar/appbar.transform.up.png", UriKind.Relative);
            this.AddGroupMenuItemToApplicationBar();
            // If the group popup is still open, focus goes back to its text box.
            if (groupNamePopup.IsOpen)
            {
                groupTextBox.Focus();
            }
            // The XNA framework is stopped asynchronously with an empty completion callback, after
            // the list view is visible again.
            this.m_mapPanel.XNAPageFramework.AsyncStop(() => { });
        }

        private void SwitchXNA()
        {
            // The list view is hidden and AddGroupMenuItem is removed, so groups cannot be added
            // from the map view.
            this.FavoritePivot.Visibility = Visibility.Collapsed;
            this.ViewTextBlock.Visibility = Visibility.Visible;
            this.BorderCanvas.Visibility = Visibility.Visible;
            this.DisplayButton.IconUri = new Uri("/Images/AppBar/appbar.transform.down.png", UriKind.Relative);
            this.ApplicationBar.MenuItems.Remove(this.AddGroupMenuItem);
            // With the popup open, focus moves to the add button instead of the text box.
            if (groupNamePopup.IsOpen)
            {
                addGroupButton.Focus();
            }
            // Stepping needs at least two places of the pivot's list (history on pivot 1, else the
            // favourites): with 1 item it is off, with 2 or more it is on.
            this.m_mapPanel.BackForwardComponent.Enabled = (this.FavoritePivot.SelectedIndex == 1
                ? this.m_mapPanel.HistoryComponent.HistoryItems.Count : this.m_viewModel.Favorite.FavoriteItems.Count) > 1;
            // All favourites are shown on the map, and only then does the XNA framework start
            // running.
            this.m_mapPanel.FavoriteComponent.ShowAll();
            this.m_mapPanel.XNAPageFramework.Run();
        }

        #region Store and restore method
        private void NavigateToComponentRegister()
        {
            // These handlers forward the map's stepping buttons to the favourite or history
            // component; NavigateFromComponentUnregister removes them.
            this.m_mapPanel.BackForwardComponent.GoneBackward += new EventHandler(BackForwardComponent_GoneBackward);
            this.m_mapPanel.BackForwardComponent.GoneForward += new EventHandler(BackForwardComponent_GoneForward);
        }

        private void NavigateFromComponentUnregister()
        {
            // Stepping is disabled before the handlers are detached.
            this.m_mapPanel.BackForwardComponent.Enabled = false;
            // Removing through a new delegate works because delegates compare equal when their
            // target and method match.
            this.m_mapPanel.BackForwardComponent.GoneBackward -= new EventHandler(BackForwardComponent_GoneBackward);
            this.m_mapPanel.BackForwardComponent.GoneForward -= new EventHandler(BackForwardComponent_GoneForward);
        }

        private void BackForwardComponent_GoneForward(object sender, EventArgs e)
        {
            // Pivot index 0 steps through favourites and 1 through history; any other index does
            // nothing.
            switch (this.FavoritePivot.SelectedIndex)
            {
                case 0:
                    this.m_mapPanel.FavoriteComponent.GoForward();
                    break;
                case 1:
                    this.m_mapPanel.HistoryComponent.GoForward();
                    break;
            }
        }

        private void BackForwardComponent_GoneBackward(object sender, EventArgs e)
        {
            // Same routing as GoneForward, stepping backward in the selected pivot's component.
            switch (this.FavoritePivot.SelectedIndex)
            {
                case 0:
                    this.m_mapPanel.FavoriteComponent.GoBackward();
                    break;
                case 1:
                    this.m_mapPanel.HistoryComponent.GoBackward();
                    break;
            }
        }

        #endregion

        //文本框回车监听
        private void OnTxtBoxNameKeyUp(object sender, KeyEventArgs e)
        {
            // Enter confirms the group name the same way addGroup_Click does. Focus then moves to
            // the page, taking it off the text box.
            if (e.Key == Key.Enter)
            {
                String GroupName = groupTextBox.Text;
                if (String.IsNullOrEmpty(GroupName) || String.IsNullOrWhiteSpace(GroupName))
                {
                    return;
                }
                else
                {
                    if (m_IsEditGroupName)
                    {
                        m_viewModel.EditWholeGroup(m_oldGroupName, GroupName);
                    }
                    else
                    {
                        m_viewModel.InsertGroupName(GroupName);
                    }
                    PopUpIsOpen = false;
                    groupTextBox.Text = String.Empty;
                    this.ApplicationBar.IsVisible = true;
                    ReloadDataContext();
                    this.Focus();
                }
            }
        }
    }
}
