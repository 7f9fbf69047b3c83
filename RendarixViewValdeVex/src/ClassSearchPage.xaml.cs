/*
 * Code-behind for a place-search page with two ways in: tap a category button or type a name, each
 * searched around NavigationParameter.AroundSearchCoordinate. Every search bumps the shared
 * GlobalProgressIndicator, starts an asynchronous view-model request and stores a header for the
 * result page. The success and failure callbacks both undo that bump on the UI thread. Success
 * then navigates to the result list. OnNavigatedTo builds the view model on forward arrival, and
 * OnNavigatedFrom either passes its result on to the next page or aborts the pending request when
 * leaving backwards.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System;
using System.ComponentModel;
using Elnodor.WindowsPhone;
using Elnodor.LBS;
using Rendarix.View.Common;

namespace Rendarix.View.ValdeVex
{
    public partial class ClassSearchPage
    {
        /// <summary>
        /// Created only in OnNavigatedTo on a New or Forward arrival, not in the constructor, so
        /// every handler here depends on that navigation having happened first.
        /// </summary>
        private ClassSearchPageViewModel m_viewModel;

        /// <summary>
        /// 活動查詢
        /// </summary>
        /// <param name="type"></param>
        private void ClickProcess(ActivityType type)
        {
            // Raised before the request starts; OnLoadingDataCompleted or OnLoadingDataFailed
            // lowers it again, so each search must end in exactly one of those callbacks or the
            // indicator stays on.
            GlobalProgressIndicator.Increment();

            // The enum's numeric value is sent as text, so a member whose value is 3 goes out as
            // "3".
            m_viewModel.BeginSearchByActivity(
                ((int)type).ToString(),
                NavigationParameter.AroundSearchCoordinate.X, NavigationParameter.AroundSearchCoordinate.Y,
                    new Action(OnLoadingDataCompleted), new Action<object, RequestExceptionEventArgs>(OnLoadingDataFailed));

            // The header is the enum member's own name as written, not its number.
            NavigationParameter.ClassResultHeader = type.ToString();
        }

        private void OnLavButtonClick(object sender, RoutedEventArgs e)
        {
            ClickProcess(ActivityType.上厕所);
        }

        private void OnEatButtonClick(object sender, RoutedEventArgs e)
        {
            ClickProcess(ActivityType.吃饭);
        }

        private void OnMoneyButtonClick(object sender, RoutedEventArgs e)
        {
            ClickProcess(ActivityType.取钱);
        }

        private void OnShoppingButtonClick(object sender, RoutedEventArgs e)
        {
            ClickProcess(ActivityType.买东西);
        }

        private void OnParkButtonClick(object sender, RoutedEventArgs e)
        {
            ClickProcess(ActivityType.停车);
        }

        private void OnHospitalButtonClick(object sender, RoutedEventArgs e)
        {
            ClickProcess(ActivityType.看病买药);
        }

        private void OnIndoorButtonClick(object sender, RoutedEventArgs e)
        {
            ClickProcess(ActivityType.室内休闲);
        }

        private void OnOutdoorButtonClick(object sender, RoutedEventArgs e)
        {
            ClickProcess(ActivityType.室外游玩);
        }

        /// <summary>
        /// 类型查詢
        /// </summary>
        /// <param name="type"></param>
        private void ClickProcess(ClassType type)
        {
            // Same sequence as the activity overload, except that the request goes to
            // BeginSearchByClass.
            GlobalProgressIndicator.Increment();

            m_viewModel.BeginSearchByClass(
                ((int)type).ToString(),
                NavigationParameter.AroundSearchCoordinate.X, NavigationParameter.AroundSearchCoordinate.Y,
                    new Action(OnLoadingDataCompleted), new Action<object, RequestExceptionEventArgs>(OnLoadingDataFailed));

            NavigationParameter.ClassResultHeader = type.ToString();
        }

        private void OnClassEatButtonClick(object sender, RoutedEventArgs e)
        {
            ClickProcess(ClassType.餐饮);
        }

        private void OnClassShopButtonClick(object sender, RoutedEventArgs e)
        {
            ClickProcess(ClassType.超市);
        }

        private void OnClassPlayButtonClick(object sender, RoutedEventArgs e)
        {
            ClickProcess(ClassType.娱乐);
        }

        private void OnClassHotelButtonClick(object sender, RoutedEventArgs e)
        {
            ClickProcess(ClassType.宾馆);
        }

        private void OnClassGasButtonClick(object sender, RoutedEventArgs e)
        {
            ClickProcess(ClassType.加油站);
        }

        private void OnClassParkButtonClick(object sender, RoutedEventArgs e)
        {
            ClickProcess(ClassType.停车场);
        }

        private void OnClassBlankButtonClick(object sender, RoutedEventArgs e)
        {
            ClickProcess(ClassType.银行);
        }

        private void OnClassATMButtonClick(object sender, RoutedEventArgs e)
        {
            ClickProcess(ClassType.ATM);
        }

        private void OnClassHospitalButtonClick(object sender, RoutedEventArgs e)
        {
            ClickProcess(ClassType.医疗);
        }

        private void OnClassLavButtonClick(object sender, RoutedEventArgs e)
        {
            ClickProcess(ClassType.公厕);
        }

        /// <summary>
        /// Passes an ActivityType member, so this button goes through the activity overload and
        /// BeginSearchByActivity.
        /// </summary>
        private void OnClassAllButtonClick(object sender, RoutedEventArgs e)
        {
            ClickProcess(ActivityType.全部);
        }

        private void OnClassOtherButtonClick(object sender, RoutedEventArgs e)
        {
            // Opens the detailed class page directly, with no search and no progress increment.
            NavigationServiceEx.NavigatedToDetailedClassPage(NavigationService);
        }

        public ClassSearchPage()
        {
            InitializeComponent();
        }

        private void OnLoadingDataCompleted()
        {
            // BeginInvoke queues the work on the page's UI thread, so the indicator and navigation
            // calls are safe even if the view model reports completion from another thread.
            Dispatcher.BeginInvoke(new Action(() => 
                {
                    GlobalProgressIndicator.Decrement();

                    GC.Collect();

                    // Leaving with a New navigation runs OnNavigatedFrom, which copies
                    // m_viewModel.ClassResult into NavigationParameter.ClassResultDetail for the
                    // result list page.
                    NavigationServiceEx.NavigatedToClassResultListPage(NavigationService);
                }));
        }

        private void OnLoadingDataFailed(object sender, RequestExceptionEventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(() => 
                {
                    GlobalProgressIndicator.Decrement();

                    // Cancellation is not reported to the user; any other message appears in the
                    // bar, which is 480 wide in portrait and 800 in landscape.
                    if (e.Message != RequestExceptionMessage.Canceled)
                    {
                        RequestFailureMessageBar.ShowMessage(e.Message);
                    }
                    GC.Collect();
                }));
        }

        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            base.OnBackKeyPress(e);
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            // When this flag is set, the page redirects to the main page and skips orientation
            // setup, view-model creation and the base call. OnNavigatedFrom then clears the flag
            // during that redirect.
            if (GlobalPhoneResource.IsTombBack)
            {
                NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
                return;
            }

            // The first delegate handles portrait and the second landscape; the list height drops
            // from 540 to 230 so the history list still fits the shorter landscape screen.
            PageOrientationManager.SyncOrientation(this,
                () => //到竖屏
                {
                    SystemTray.IsVisible = true;

                    RequestFailureMessageBar.Width = 480;

                    HistoryListBox.MaxHeight = 540;
                    HistoryListBox.UpdateLayout();

                    ContentPanel.Margin = new Thickness(0);
                },
                () => //到横屏
                {
                    SystemTray.IsVisible = false;

                    // Only LandscapeRight gets a 24-unit right margin; LandscapeLeft keeps zero.
                    if (Orientation == PageOrientation.LandscapeRight)
                    {
                        ContentPanel.Margin = new Thickness(0, 0, 24, 0);
                    }
                    else
                    {
                        ContentPanel.Margin = new Thickness(0);
                    }

                    RequestFailureMessageBar.Width = 800;

                    HistoryListBox.MaxHeight = 230;
                    HistoryListBox.UpdateLayout();
                });

            if (e.IsNavigationInitiator)
            {
                // Returning with Back keeps the existing view model, with its history and any
                // result, instead of building a new one.
                if(e.NavigationMode == NavigationMode.New || e.NavigationMode == NavigationMode.Forward)
                {
                    SystemTray.ProgressIndicator = GlobalProgressIndicator.Current;

                    m_viewModel = new ClassSearchPageViewModel(MapPanel.GetInstance().POIComponent
                        , MapPanel.GetInstance().InputProvider, MapPanel.GetInstance().Screen);
                    DataContext = m_viewModel;

                    // Fills the history list from whatever text the box already holds, so it is
                    // not empty before the first keystroke.
                    m_viewModel.UpdateHistoryList(SearchInfoTextBox.Text);
                }
            }
            base.OnNavigatedTo(e);
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            // Consumes the flag set for the tombstone redirect and returns without saving a result
            // or aborting.
            if (GlobalPhoneResource.IsTombBack)
            {
                GlobalPhoneResource.IsTombBack = false;
                return;
            }
            if (e.IsNavigationInitiator)
            {
                if (e.NavigationMode == NavigationMode.New || e.NavigationMode == NavigationMode.Forward)           
                {
                    // Runs when leaving for a following page, such as the result list opened after
                    // a successful search.
                    NavigationParameter.ClassResultDetail = m_viewModel.ClassResult;
                }
                else if(e.NavigationMode == NavigationMode.Back)
                {
                    // Going back stops a search still in flight, so its callbacks do not later
                    // navigate away from a page the user has left.
                    m_viewModel.Abort();
                }
            }
            base.OnNavigatedFrom(e);
        }

        /// <summary>
        /// 當切換到搜尋名稱的標題頁時，主動要求文本框鍵盤彈出。
        /// </summary>
        private void OnPivotSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (SearchPivot.SelectedItem == NamePivotItem)
            {
                SearchInfoTextBox.Focus();
            }
            else
            {
                // Focusing the page itself takes focus off the text box, which hides the keyboard
                // on other pivot items.
                Focus();
            }
        }

        /// <summary>
        /// 當在輸入提示上點擊文本框時，彈出鍵盤
        /// </summary>
        private void OnHintTextTap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            SearchInfoTextBox.Focus();
        }

        /// <summary>
        /// 當按下Enter鍵，結束文本框焦點，並觸發搜尋
        /// </summary>
        private void OnSearchInfoTextBoxKeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if(e.Key == System.Windows.Input.Key.Enter)
            {
                // An empty box starts no search and leaves the keyboard up.
                if (string.IsNullOrEmpty(SearchInfoTextBox.Text))
                {
                    return;
                }
                Focus();
                m_viewModel.BeginSearchByName(SearchInfoTextBox.Text,
                    NavigationParameter.AroundSearchCoordinate.X,
                    NavigationParameter.AroundSearchCoordinate.Y,
                    new Action(OnLoadingDataCompleted),
                    new Action<object, RequestExceptionEventArgs>(OnLoadingDataFailed));

                // The header is read from ClassSearchCode, not from the text box.
                NavigationParameter.ClassResultHeader = m_viewModel.ClassSearchCode;

                // Here the indicator is raised after the request is started, the reverse of
                // ClickProcess; both callbacks still lower it once.
                GlobalProgressIndicator.Increment();
                Focus(); //失去焦點的目的是為了鍵盤消失。
            }
        }

        private void OnSearchInfoTextBoxChanged(object sender, TextChangedEventArgs e)
        {
            // Runs on every edit, so the hint shows only while the box is empty.
            if (string.IsNullOrEmpty((sender as PhoneTextBox).Text))
            {
                HintTextBlock.Visibility = Visibility.Visible;

                /*
                 * 兩個Focus的目的是當刪除掉最後一個字元，導致文本框的Text元素屬性為空，則先使輸入焦點失去，
                 * 然後重新使文本框得到輸入焦點，這樣使文本框鍵盤彈出。
                 */
                Focus();
                SearchInfoTextBox.Focus();
            }
            else
            {
                HintTextBlock.Visibility = Visibility.Collapsed;
            }

            // The history list is refiltered on each change, including the change to empty.
            m_viewModel.UpdateHistoryList(SearchInfoTextBox.Text);
        }

        private void OnInputNotesItemClick(object sender, EventArgs e)
        {
            // Takes the tapped suggestion's text as the search code; the caret is then put after
            // the box's last character so typing continues at the end.
            m_viewModel.ClassSearchCode = (sender as TextBlock).Text;
            SearchInfoTextBox.SelectionStart = SearchInfoTextBox.Text.Length;
            SearchInfoTextBox.Focus();
        }

        /// <summary>
        /// 當點擊放大镜icon時，如果文本框中沒有字元，則焦點文本框中，否則搜尋文本框中的信息
        /// </summary>
        private void OnSearchInfoTextBoxIconClick(object sender, EventArgs e)
        {
            // With no text, the icon only opens the keyboard; with text, it runs the same search
            // steps as Enter in OnSearchInfoTextBoxKeyUp.
            if (string.IsNullOrEmpty(SearchInfoTextBox.Text))
            {
                SearchInfoTextBox.Focus();
            }
            else
            {
                Focus();
                m_viewModel.BeginSearchByName(SearchInfoTextBox.Text,
                    NavigationParameter.AroundSearchCoordinate.X,
                    NavigationParameter.AroundSearchCoordinate.Y,
                    new Action(OnLoadingDataCompleted),
                    new Action<object, RequestExceptionEventArgs>(OnLoadingDataFailed));

                NavigationParameter.ClassResultHeader = m_viewModel.ClassSearchCode;

                GlobalProgressIndicator.Increment();
                Focus(); //失去焦點的目的是為了鍵盤消失。
            }
        }
    }
}
