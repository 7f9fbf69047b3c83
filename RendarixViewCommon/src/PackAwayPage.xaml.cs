/*
 * Backs a page for editing a favorite item. On a new or forward navigation it creates a view
 * model, binds it, and keeps the current name. Save copies the text boxes and the selected group
 * into FavoriteItem, stores it and navigates back. A tombstone-return flag sends the page to the
 * main page instead, and the flag is cleared on the following navigation away.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Shell;
using Elnodor.WindowsPhone;
using Elnodor.LBS.Favorites;

namespace Rendarix.View.Common
{
    public partial class PackAwayPage : PhoneApplicationPage
    {
        private bool m_bClose = false;
        /// <summary>
        /// Created with the page and added to the bar only if an ApplicationBar exists, so without
        /// one there is no save action.
        /// </summary>
        private ApplicationBarIconButton SaveButton = new ApplicationBarIconButton()
        {
            Text="保存",
            IconUri= new Uri("/Images/appbar.save.png",UriKind.Relative)
        };

        private string m_sOldNameText;
        private NavigationMode m_currentMode;
        private PackAwayPageViewModelBase m_viewModel;

        public PackAwayPage()
        {
            InitializeComponent();

            if (this.ApplicationBar != null)
            {
                this.ApplicationBar.ForegroundColor = System.Windows.Media.Colors.White;
                this.ApplicationBar.BackgroundColor = new System.Windows.Media.Color() { R = 33, G = 33, B = 33, A = 255 };

                this.ApplicationBar.Buttons.Add(SaveButton);    //保存
                SaveButton.Click += new EventHandler(OnPackAwayClick);   
            }
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            // On a return from tombstoning the page skips all setup and goes to the main page;
            // OnNavigatedFrom then clears the flag.
            if (GlobalPhoneResource.IsTombBack)
            {
                NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
                return;
            }

            PageOrientationManager.SyncOrientation(this,
                () => { SystemTray.IsVisible = true; },
                () => { SystemTray.IsVisible = false; });

            // A back navigation keeps the existing view model; only a new or forward one creates
            // and binds a fresh view model.
            if (e.IsNavigationInitiator)
            {
                m_currentMode = e.NavigationMode;

                switch (e.NavigationMode)
                {
                    case NavigationMode.New:
                    case NavigationMode.Forward:
                        m_viewModel = PackAwayPageViewModelBase.Create();
                        this.DataContext = m_viewModel;

                        //记录修改前的名称
                        m_sOldNameText = m_viewModel.FavoriteItem.Content;
                        break;
                }
            }
            
            base.OnNavigatedTo(e);
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            if (GlobalPhoneResource.IsTombBack)
            {
                GlobalPhoneResource.IsTombBack = false;
                return;
            }

            base.OnNavigatedFrom(e);
        }

        private void OnPackAwayClick(object sender, EventArgs e)
        {
            // An emptied name falls back to the name captured when the page was opened.
            if (String.IsNullOrEmpty(txtBoxName.Text))
            {
                //为空时用之前的名称
                txtBoxName.Text = m_sOldNameText;
            }
            
            // Names are capped at 50 characters: a 60-character name keeps its first 50, and a
            // 49-character one is kept whole.
            m_viewModel.FavoriteItem.Content = (txtBoxName.Text.Length < 50) ? 
                                                    txtBoxName.Text : txtBoxName.Text.Substring(0, 50);
            m_viewModel.FavoriteItem.Address = txtBoxAdd.Text;
            m_viewModel.FavoriteItem.PhoneNumber = txtBoxTel.Text;
            m_viewModel.FavoriteItem.Remark = txtBoxRemark.Text;
            // The picker's selected item must be a FavoriteGroupItem for its group name to be
            // read.
            m_viewModel.FavoriteItem.FavoriteGroupName = (TypeListPicker.SelectedItem as FavoriteGroupItem).GroupName;
            // The item is updated before navigating back, and the edited item is passed along.
            m_viewModel.UpdateFavoriteItem();
            m_viewModel.NavigationBack(this.NavigationService, m_viewModel.FavoriteItem);
        }

        private void OnTxtBoxNameKeyUp(object sender, KeyEventArgs e)
        {
            // Enter moves focus to the page, off the text box.
            if (e.Key == Key.Enter)
                this.Focus();
        }

        private void OnTypeListPickerLoaded(object sender, RoutedEventArgs e)
        {
            //当前模式非后退时更新SelectedIndex
            if (m_currentMode != NavigationMode.Back)
            {
                TypeListPicker.SelectedIndex = m_viewModel.SelectedIndex;
            }
        }
    }
}
