/*
 * Runs a feedback conversation page where the user types a message, then sends it or refreshes the
 * list through a FeedBackPageViewModelBase. Send and Refresh buttons are added to the application
 * bar in code. Each network action is bracketed by Increment, which disables controls and bumps
 * the global progress indicator, and a matching Decrement posted to the dispatcher. A successful
 * send starts a fresh fetch, and that fetch supplies the one Decrement. Navigation hooks create
 * the view model on arrival, abort requests on leaving, and redirect to the main page after
 * tombstoning.
 */
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Elnodor.WindowsPhone;
using Elnodor.LBS;
using Elnodor.LBS.FeedBack;
using Elnodor.WindowsPhone.Net;
using System.Windows.Navigation;

namespace Rendarix.View.Common
{
    public partial class FeedbackPage : PhoneApplicationPage
    {
        /// <summary>
        /// Created as fields rather than in markup, so the handlers below can enable and disable
        /// them directly.
        /// </summary>
        ApplicationBarIconButton SendButton = new ApplicationBarIconButton
        {
            Text = "发送",
            IconUri = new Uri("/Images/appbar.send.png", UriKind.Relative)
        };
        ApplicationBarIconButton RefreshButton = new ApplicationBarIconButton
        {
            Text = "刷新",
            IconUri = new Uri("/Images/appbar.refresh.png", UriKind.Relative)
        };
        public FeedbackPage()
        {
            InitializeComponent();
            // The entry animation is started from Loaded, once the page's elements exist.
            Loaded += OnFeedbackPageLoaded;


            ApplicationBar.ForegroundColor = Colors.White;
            // Opaque dark grey bar, 0x21 in each colour channel, with a white foreground.
            ApplicationBar.BackgroundColor = new Color { R = 0x21, G = 0x21, B = 0x21, A = 0xFF };
            ApplicationBar.Buttons.Add(SendButton);
            ApplicationBar.Buttons.Add(RefreshButton);

            SendButton.Click += OnSendButtonClick;
            RefreshButton.Click += OnRefreshButtonClick;
        }

        private ContextMenu CurrContextMenu { get; set; }
        /// <summary>
        /// Remembers the context menu of the held item so that OnNavigatedFrom can close it if the
        /// user goes back while it is open.
        /// </summary>
        private void OnFeedBackItemHold(object sender, System.Windows.Input.GestureEventArgs e)
        {
            CurrContextMenu = ContextMenuService.GetContextMenu(sender as Grid);
        }
        private void OnHintTextTap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            FeedbackTextBox.Focus();
        }
    

        private void OnDeleteMenuItemClick(object sender, RoutedEventArgs e)
        {
            // The menu item's DataContext is the FeedBackItem it was opened on, and that item is
            // passed to the view model for removal.
            m_viewModel.DeleteItem((sender as MenuItem).DataContext as FeedBackItem);
        }

        FeedBackPageViewModelBase m_viewModel;
        /// <summary>
        /// True from Increment until the posted Decrement runs. Text changes read it, so typing
        /// cannot re-enable Send while a request is in flight.
        /// </summary>
        bool m_bRequesting = false;
        private void OnSendButtonClick(object sender, EventArgs e)
        {
            // Increment runs first, so both buttons are disabled before the request can complete.
            Increment();
            m_viewModel.BeginSendMessage(FeedbackTextBox.Text, OnSendMgeSuccess, OnSendMgeFail);
        }
        private void OnRefreshButtonClick(object sender, EventArgs e)
        {
            Increment();
            m_viewModel.BeginGetMessage(OnGetMgeSuccess, OnGetMgeFail);
        }
        private void OnFeedbackTextBoxKeyUp(object sender, KeyEventArgs e)
        {
            // Pressing Enter moves focus from the text box to the page.
            if (e.Key == Key.Enter)
            {
                Focus();
            }
        }
        private void OnFeedbackTextBoxTextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            // An empty box shows the hint and disables Send. A non-empty box hides the hint and
            // enables Send only when m_bRequesting is false.
            if (String.IsNullOrEmpty(FeedbackTextBox.Text))
            {
                // Focus goes to the page and straight back to the text box, leaving the text box
                // focused once it is emptied.
                Focus();
                FeedbackTextBox.Focus();
                HintTextBlock.Visibility = Visibility.Visible;
                SendButton.IsEnabled = false;
            }
            else
            {
                HintTextBlock.Visibility = Visibility.Collapsed;
                SendButton.IsEnabled = !m_bRequesting;
            }
        }
        private void OnFeedbackTextBoxSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The list is scrolled to its last item again whenever the text box resizes.
            SetListBoxView();
        }
        private void OnFeedbackPageLoaded(object sender, RoutedEventArgs e)
        {
           
           EnterAnimation(); 
        }

        private void OnSendMgeSuccess()
        {
          // There is no Decrement here, because the fetch started below calls Decrement in either
          // of its callbacks, balancing the Increment from OnSendButtonClick. The text box is
          // cleared only after a successful send.
          Dispatcher.BeginInvoke(()=>
              {
                  m_viewModel.BeginGetMessage(OnGetMgeSuccess, OnGetMgeFail);
            FeedbackTextBox.Text = string.Empty;
              }
          );
        }
        private void OnSendMgeFail(object a,RequestExceptionEventArgs e)
        {
            Dispatcher.BeginInvoke(() =>
                                       {
                                           // A failed send ends the operation here and appends a
                                           // locally built item with SaveTime -1 and IsSelf false.
                                           Decrement();
                                           m_viewModel.AddItem(new FeedBackItem
                                                                   {
                                                                       Content = "信息提交失败",
                                                                       SaveTime = -1,
                                                                       IsSelf = false
                                                                   });
                                       });
          
        }
        private void OnGetMgeSuccess()
        {
            // Decrement posts its own work to the dispatcher, so only SetListBoxView needs
            // wrapping here.
            Decrement();
            Dispatcher.BeginInvoke(() =>
                                       {
                                           SetListBoxView();
                                       });
        }
        private void OnGetMgeFail(object a, RequestExceptionEventArgs e)
        {
            Decrement();
        }
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            // After a tombstone restore, the page sends the user to MainPage instead of rebuilding
            // its state. The flag is cleared in OnNavigatedFrom.
            if (GlobalPhoneResource.IsTombBack)
            {
                NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));

                return;
            }

            // PageOrientationManager picks one of these two actions. One shows the system tray
            // with a 410-wide list, and the other hides it with a 650-wide list.
            PageOrientationManager.SyncOrientation(this, () =>
                                                             {
                                                                 SystemTray.IsVisible = true;
                                                                 FeedBacklistBox.Width = 410;
                                                                 FeedBacklistBox.UpdateLayout();
                                                             }, () =>
                                                                {
                                                                    SystemTray.IsVisible = false;
                                                                    FeedBacklistBox.Width = 650;
                                                                    FeedBacklistBox.UpdateLayout();
                                                                });
            // The view model is created and the first fetch is started only on this branch. On
            // other arrivals, the existing m_viewModel and its data stay. Increment runs before
            // the fetch is posted, so the controls are disabled at once.
            if (e.IsNavigationInitiator)
            {
                SystemTray.ProgressIndicator = GlobalProgressIndicator.Current;
                m_viewModel = FeedBackPageViewModelBase.Create();
                DataContext = m_viewModel;
                Increment();

                Dispatcher.BeginInvoke(() =>
                {
                    m_viewModel.BeginGetMessage(OnGetMgeSuccess, OnGetMgeFail);
                });

            }
            base.OnNavigatedTo(e);

        }
        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            // The tombstone flag is reset here, and returning early skips the Abort below.
            if (GlobalPhoneResource.IsTombBack)
            {
                GlobalPhoneResource.IsTombBack = false;
                return;
            }

            if (m_viewModel != null)
            {
                // On any other departure, outstanding view-model requests are aborted.
                m_viewModel.Abort();               
            }

            var navigationMode = e.NavigationMode;
            // Only a back navigation closes a context menu left open by OnFeedBackItemHold.
            if (navigationMode == NavigationMode.Back)
            {
                if (CurrContextMenu != null && CurrContextMenu.IsOpen)
                {
                    CurrContextMenu.IsOpen = false;
                }
            }


            base.OnNavigatedFrom(e);
        }

        void Increment()
        {
            // Runs synchronously on the caller's thread, so it must be called from the UI thread,
            // as every caller here is.
            m_bRequesting = true;
            RefreshButton.IsEnabled = false;
            SendButton.IsEnabled = false;
            FeedBacklistBox.IsEnabled = false;
            GlobalProgressIndicator.Increment();
        }
        void Decrement()
        {
            // Always posted to the dispatcher, so it can be called straight from network callback
            // threads, as OnGetMgeFail does. Send is re-enabled only if the text box still holds
            // text.
            Dispatcher.BeginInvoke(() =>
                                       {
                                           m_bRequesting = false;
                                           RefreshButton.IsEnabled = true;
                                           FeedBacklistBox.IsEnabled = true;
                                           SendButton.IsEnabled = !string.IsNullOrEmpty(FeedbackTextBox.Text);
                                           GlobalProgressIndicator.Decrement();
                                       });
        }

        private void SetListBoxView()
        {
            // Guarded on the list box having items. It selects index FeedBackItems.Count - 1 and
            // scrolls to the list's last item, so with 5 items, index 4 is selected and shown.
            if (FeedBacklistBox.Items.Count > 0)
            {
                FeedBacklistBox.SelectedIndex = m_viewModel.FeedBackItems.Count - 1;
                FeedBacklistBox.ScrollIntoView(FeedBacklistBox.Items[FeedBacklistBox.Items.Count - 1]);
                  FeedBacklistBox.UpdateLayout();
          
            }
        }


        /// <summary>
        /// Builds two storyboards and starts them together. The title block's LocalOffsetZ eases
        /// from -400 to 0 over 500 ms, and GridContent's LocalOffsetY eases from 800 to 0 over 350
        /// ms. Here, marginTopEnd (500) and gridContentMarginTopTo (350) act as key times in
        /// milliseconds, while gridContentAnimationStartingTime (800) is the starting offset.
        /// </summary>
        void EnterAnimation()
        {
            
            int marginTopStart = 0;
            int marginTopEnd = 500;
            int textBlockFrom = -400; // text block animation starting point
            int textBlockTo = 0; // text block animation ending point
            

            // A fresh projection is the object the storyboard below targets, so this instance must
            // be set before SetTarget runs.
            feedBackTextBlock.Projection = new PlaneProjection
            {
                LocalOffsetZ = 0
            };


            // The dependency property that will be animated
            var textBlockProperty = PlaneProjection.LocalOffsetZProperty;

            // easing function used by the animation
            var animationEase = new QuadraticEase
                {
                    EasingMode = EasingMode.EaseOut
                };

   
                // Story board with Z axis animation
                var textBlockStoryboard = new Storyboard();

                // Animation with individual key frames
                var textBlockAnimation = new DoubleAnimationUsingKeyFrames();

                // Key frame for initial position
                var textBlockAnimationKeyFrameFrom
                    = new EasingDoubleKeyFrame
                    {
                        KeyTime = TimeSpan.FromMilliseconds(marginTopStart),
                        Value = textBlockFrom,
                        EasingFunction = animationEase
                    };

                // Key frame for final position
                var textBlockAnimationKeyFrameTo
                    = new EasingDoubleKeyFrame
                    {
                        KeyTime = TimeSpan.FromMilliseconds(marginTopEnd),
                        Value = textBlockTo,
                        EasingFunction = animationEase
                    };

                // Add the 2 key frames to the animation
                textBlockAnimation.KeyFrames.Add(
                    textBlockAnimationKeyFrameFrom);
                textBlockAnimation.KeyFrames.Add(
                    textBlockAnimationKeyFrameTo);

                // Setup the storyboard
                Storyboard.SetTargetProperty(textBlockAnimation,
                    new PropertyPath(textBlockProperty));
                Storyboard.SetTarget(textBlockAnimation,
                    feedBackTextBlock.Projection);

                // This animation is part of the story board story
                textBlockStoryboard.Children.Add(textBlockAnimation);


             


                int gridContentMarginTopFrom = 0;
                int gridContentMarginTopTo = 350;
                int gridContentAnimationStartingTime = 800;

                int gridContentMarginTopToEnd = 0;
                
                GridContent.Projection = new PlaneProjection
                {
                    // Initialize
                    LocalOffsetY = 0
                };

                // The dependency property that will be animated
                var gridContentMarginTopToProperty = PlaneProjection.LocalOffsetYProperty;

       

                var gridContentMarginTopStoryboard = new Storyboard();

                // Animation with individual key frames
                var gridContentMarginTopAnimation = new DoubleAnimationUsingKeyFrames();

                // Key frame for initial position
                var gridContentMarginTopToAnimationKeyFrameFrom
                    = new EasingDoubleKeyFrame
                    {
                        KeyTime = TimeSpan.FromMilliseconds(gridContentMarginTopFrom),
                        Value = gridContentAnimationStartingTime,
                        EasingFunction = animationEase
                    };

                // Key frame for final position
                var titleMarginTopToAnimationKeyFrameTo
                    = new EasingDoubleKeyFrame
                    {
                        KeyTime = TimeSpan.FromMilliseconds(gridContentMarginTopTo),
                        Value = gridContentMarginTopToEnd,
                        EasingFunction = animationEase
                    };

                // Add the 2 key frames to the animation
                gridContentMarginTopAnimation.KeyFrames.Add(
                    gridContentMarginTopToAnimationKeyFrameFrom);
                gridContentMarginTopAnimation.KeyFrames.Add(
                    titleMarginTopToAnimationKeyFrameTo);

                // Setup the storyboard
                Storyboard.SetTargetProperty(gridContentMarginTopAnimation,
                    new PropertyPath(gridContentMarginTopToProperty));
                Storyboard.SetTarget(gridContentMarginTopAnimation,
                    GridContent.Projection);

                // This animation is part of the story board story
                gridContentMarginTopStoryboard.Children.Add(gridContentMarginTopAnimation);

            textBlockStoryboard.Begin();

            // Once GridContent settles at offset 0, showGrid_Completed scrolls the list to its
            // newest item.
            gridContentMarginTopStoryboard.Completed += showGrid_Completed;
                gridContentMarginTopStoryboard.Begin();
                
                
                // Both elements are made visible right after the storyboards start, so they first
                // appear at their starting offsets.
                feedBackTextBlock.Visibility = Visibility.Visible;
                GridContent.Visibility = Visibility.Visible;
        }
        private void showGrid_Completed(object sender, EventArgs e)
        {
            SetListBoxView();
        }
    }
}
