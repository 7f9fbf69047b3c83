/*
 * Search page with two pivot tabs, index 0 for bus lines and index 1 for stations, each with its
 * own text box, hint text and history list. A search starts on Enter or a tap on the box icon and
 * runs through the view model using the current city code from NavigationParameter. The global
 * progress indicator goes up when a search starts and down in the success or failure callback,
 * which is marshalled to the UI thread. A successful search navigates to a result list page, and
 * OnNavigatedFrom then passes the search codes and results through NavigationParameter.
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

namespace Rendarix.View.ValdeVex
{
	public partial class VehicleSearchPage : PhoneApplicationPage
	{
		public VehicleSearchPage()
		{
			InitializeComponent();
		}

		#region Event Handlers

		private void OnCitySearchButtonClick(object sender, RoutedEventArgs e)
		{
			NavigationServiceEx.NavigatedToBusCitySelectionPage(NavigationService);
		}

		/// <summary>
		/// Focuses the text box belonging to the current pivot tab; any other index does nothing.
		/// </summary>
		private void OnSearchInfoTextBoxLoaded(object sender, RoutedEventArgs e)
		{
			switch (BusPivot.SelectedIndex)
			{
			case 0:
				BusSearchInfoTextBox.Focus();
				break;

			case 1:
				StationSearchInfoTextBox.Focus();
				break;

			default:
				break;
			}
		}

		private void OnBusHintTextTap(object sender, System.Windows.Input.GestureEventArgs e)
		{
			BusSearchInfoTextBox.Focus();
		}

		/// <summary>
		/// Refreshes the history list, filtered by whatever is already typed.
		/// </summary>
		private void OnBusSearchInfoTextBoxGotFocus(object sender, RoutedEventArgs e)
		{
			m_viewModel.UpdateVehicleHistoryList(BusSearchInfoTextBox.Text);
		}

		private void OnBusSearchInfoTextBoxLostFocus(object sender, RoutedEventArgs e)
		{
		}

		/// <summary>
		/// Enter on an empty box is ignored. Focusing the page takes focus away from the text box
		/// before the search starts. The progress Increment here is matched by the Decrement in
		/// OnBusSearchCompleted or OnLoadingDataFailed.
		/// </summary>
		private void OnBusSearchInfoTextBoxKeyUp(object sender, System.Windows.Input.KeyEventArgs e)
		{
			if (e.Key == Key.Enter)
			{
				if (string.IsNullOrEmpty(BusSearchInfoTextBox.Text))
				{
					return;
				}

				Focus();
				m_viewModel.BeginSearchBusResult(NavigationParameter.BusCityInfo.Code, BusSearchInfoTextBox.Text, OnBusSearchCompleted, OnLoadingDataFailed);
				Common.GlobalProgressIndicator.Increment();
				Focus();
			}
		}

		/// <summary>
		/// The hint shows only while the box is empty. The history list is refiltered on every text
		/// change.
		/// </summary>
		private void OnBusSearchInfoTextBoxChanged(object sender, TextChangedEventArgs e)
		{
			if (string.IsNullOrEmpty((sender as PhoneTextBox).Text))
			{
				BusHintTextBlock.Visibility = Visibility.Visible;
				Focus();
				BusSearchInfoTextBox.Focus();
			}
			else
			{
				BusHintTextBlock.Visibility = Visibility.Collapsed;
			}
			m_viewModel.UpdateVehicleHistoryList(BusSearchInfoTextBox.Text);
		}

		/// <summary>
		/// The tapped history entry becomes the view model's search code, then the caret is placed
		/// after the box's text and the box gets focus again.
		/// </summary>
		private void OnBusInputNotesItemClick(object sender, System.EventArgs e)
		{
			m_viewModel.VehicleSearchCode = (sender as TextBlock).Text;
			BusSearchInfoTextBox.SelectionStart = BusSearchInfoTextBox.Text.Length;
			BusSearchInfoTextBox.Focus();
		}

		/// <summary>
		/// Does the same as pressing Enter, but an empty box just receives focus.
		/// </summary>
		private void OnBusSearchInfoTextBoxIconClick(object sender, EventArgs e)
		{
			if (string.IsNullOrEmpty(BusSearchInfoTextBox.Text))
			{
				BusSearchInfoTextBox.Focus();
				return;
			}
			Focus();
			m_viewModel.BeginSearchBusResult(NavigationParameter.BusCityInfo.Code, BusSearchInfoTextBox.Text, OnBusSearchCompleted, OnLoadingDataFailed);
			Common.GlobalProgressIndicator.Increment();
			Focus();
		}

		/// <summary>
		/// The callback can come from a non-UI thread, so the progress decrement and navigation are
		/// queued on the Dispatcher. The results are handed to the next page in OnNavigatedFrom.
		/// </summary>
		private void OnBusSearchCompleted()
		{
			Dispatcher.BeginInvoke
			(
				new Action
				(
					() =>
					{
						Common.GlobalProgressIndicator.Decrement();
						GC.Collect();
						NavigationServiceEx.NavigatedToVehicleResultListPage(NavigationService);
					}
				)
			);
		}

		/// <summary>
		/// Shared by bus and station searches, so each failed or cancelled request still balances
		/// its progress Increment.
		/// </summary>
		private void OnLoadingDataFailed(object sender, Common.RequestExceptionEventArgs e)
		{
			Dispatcher.BeginInvoke
			(
				new Action
				(
					() =>
					{
						Common.GlobalProgressIndicator.Decrement();

						// 如果取消，就不要提示给用户
						if (e.Message != Common.RequestExceptionMessage.Canceled)
						{
							RequestFailureMessageBar.ShowMessage(e.Message);
						}

						GC.Collect();
					}
				)
			);
		}

		private void OnStationHintTextTap(object sender, System.Windows.Input.GestureEventArgs e)
		{
			StationSearchInfoTextBox.Focus();
		}

		private void OnStationSearchInfoTextBoxGotFocus(object sender, RoutedEventArgs e)
		{
			m_viewModel.UpdateStationHistoryList(StationSearchInfoTextBox.Text);
		}

		private void OnStationSearchInfoTextBoxLostFocus(object sender, RoutedEventArgs e)
		{
		}

		/// <summary>
		/// Station version of the Enter handling, using the station search and completion callback.
		/// </summary>
		private void OnStationSearchInfoTextBoxKeyUp(object sender, System.Windows.Input.KeyEventArgs e)
		{
			if (e.Key == Key.Enter)
			{
				if (string.IsNullOrEmpty(StationSearchInfoTextBox.Text))
				{
					return;
				}

				Focus();
				m_viewModel.BeginSearchStationResult(NavigationParameter.BusCityInfo.Code, StationSearchInfoTextBox.Text, OnStationSearchCompleted, OnLoadingDataFailed);
				Common.GlobalProgressIndicator.Increment();
				Focus();
			}
		}

		/// <summary>
		/// Station version of the hint toggle and history refiltering.
		/// </summary>
		private void OnStationSearchInfoTextBoxChanged(object sender, TextChangedEventArgs e)
		{
			if (string.IsNullOrEmpty((sender as PhoneTextBox).Text))
			{
				StationHintTextBlock.Visibility = Visibility.Visible;
				Focus();
				StationSearchInfoTextBox.Focus();
			}
			else
			{
				StationHintTextBlock.Visibility = Visibility.Collapsed;
			}
			m_viewModel.UpdateStationHistoryList(StationSearchInfoTextBox.Text);
		}

		private void OnStationInputNotesItemClick(object sender, System.EventArgs e)
		{
			m_viewModel.StationSearchCode = (sender as TextBlock).Text;
			StationSearchInfoTextBox.SelectionStart = StationSearchInfoTextBox.Text.Length;
			StationSearchInfoTextBox.Focus();
		}
		/// <summary>
		/// Station version of the icon search; an empty box only receives focus.
		/// </summary>
		private void OnStationSearchInfoTextBoxIconClick(object sender, EventArgs e)
		{
			if (string.IsNullOrEmpty(StationSearchInfoTextBox.Text))
			{
				StationSearchInfoTextBox.Focus();
				return;
			}
			Focus();
			m_viewModel.BeginSearchStationResult(NavigationParameter.BusCityInfo.Code, StationSearchInfoTextBox.Text, OnStationSearchCompleted, OnLoadingDataFailed);
			Common.GlobalProgressIndicator.Increment();
			Focus();
		}

		/// <summary>
		/// Marshals to the UI thread like OnBusSearchCompleted, then opens the station result list.
		/// </summary>
		private void OnStationSearchCompleted()
		{
			Dispatcher.BeginInvoke
			(
				new Action
				(
					() =>
					{
						Common.GlobalProgressIndicator.Decrement();
						GC.Collect();
						NavigationServiceEx.NavigatedToStationResultListPage(NavigationService);
					}
				)
			);
		}

		/// <summary>
		/// Moves focus into the box of the newly selected tab, using the same index mapping as
		/// OnSearchInfoTextBoxLoaded.
		/// </summary>
		private void OnPivotItemSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			switch (BusPivot.SelectedIndex)
			{
			case 0:
				BusSearchInfoTextBox.Focus();
				break;

			case 1:
				StationSearchInfoTextBox.Focus();
				break;

			default:
				break;
			}
		}
		#endregion

		#region Overrides

		/// <summary>
		/// A tombstone resume sends the user to MainPage.xaml without setting up the page. The
		/// first layout delegate is the portrait layout; the second is the landscape one, which
		/// hides the tray, widens the message bar to 800 and adds a right margin only for
		/// LandscapeRight.
		/// </summary>
		protected override void OnNavigatedTo(NavigationEventArgs e)
		{
			if (GlobalPhoneResource.IsTombBack)
			{
				NavigationService.Navigate(new Uri(@"/MainPage.xaml", UriKind.Relative));
				return;
			}

			PageOrientationManager.SyncOrientation
			(
				this,
				() =>
				{
					SystemTray.IsVisible = true;
					RequestFailureMessageBar.Width = 480;
					BusHistoryListBox.MaxHeight = 490;
					BusHistoryListBox.UpdateLayout();

					StationHistoryListBox.MaxHeight = 490;
					StationHistoryListBox.UpdateLayout();

					ContentPanel.Margin = new Thickness(0);
					StationContentPanel.Margin = new Thickness(0);
				},
				() =>
				{
					SystemTray.IsVisible = false;
					if (Orientation == Microsoft.Phone.Controls.PageOrientation.LandscapeRight)
					{
						ContentPanel.Margin = new Thickness(0, 0, 24, 0);
						StationContentPanel.Margin = new Thickness(0, 0, 24, 0);
					}
					else
					{
						ContentPanel.Margin = new Thickness(0);
						StationContentPanel.Margin = new Thickness(0);
					}
					RequestFailureMessageBar.Width = 800;
					BusHistoryListBox.MaxHeight = 180;
					BusHistoryListBox.UpdateLayout();

					StationHistoryListBox.MaxHeight = 180;
					StationHistoryListBox.UpdateLayout();
				}
			);

			// Only New or Forward navigation builds a view model, from the shared MapPanel's bus,
			// station and input components, and fills both history lists. Back reuses the existing
			// one. The city labels are refreshed on every navigation this page takes part in, so a
			// city picked on the selection page shows up on return.
			if (e.IsNavigationInitiator)
			{
				switch (e.NavigationMode)
				{
				case System.Windows.Navigation.NavigationMode.New:
				case System.Windows.Navigation.NavigationMode.Forward:

					SystemTray.ProgressIndicator = Common.GlobalProgressIndicator.Current;
					var envoy = MapPanel.GetInstance();
					m_viewModel = new VehicleSearchPageViewModel(envoy.BusComponentEx, envoy.BusStationComponent, envoy.InputProvider);
					DataContext = m_viewModel;
					m_viewModel.UpdateVehicleHistoryList(BusSearchInfoTextBox.Text);
					m_viewModel.UpdateStationHistoryList(StationSearchInfoTextBox.Text);
					break;

				default:
					break;
				}

				if (NavigationParameter.BusCityInfo != null)
				{
					CurrentCityOne.Text = NavigationParameter.BusCityInfo.ToString();
					CurrentCityTwo.Text = NavigationParameter.BusCityInfo.ToString();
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

			// Forward navigation, which the completion callbacks trigger, publishes both tabs'
			// codes and results for the result pages. Leaving by Back aborts any search still
			// running.
			if (e.IsNavigationInitiator)
			{
				switch (e.NavigationMode)
				{
				case System.Windows.Navigation.NavigationMode.New:
				case System.Windows.Navigation.NavigationMode.Forward:
					NavigationParameter.VehicleResultHeader = m_viewModel.VehicleSearchCode;
					NavigationParameter.VehicleResultDetail = m_viewModel.VehicleResult;

					NavigationParameter.StationResultHeader = m_viewModel.StationSearchCode;
					NavigationParameter.StationResultDetail = m_viewModel.StationResult;
					break;

				case System.Windows.Navigation.NavigationMode.Back:
					m_viewModel.Abort();
					break;
				default:
					break;
				}
			}

			base.OnNavigatedFrom(e);
		}
		#endregion

		/// <summary>
		/// Created in OnNavigatedTo on New or Forward navigation and kept for later visits to the
		/// page.
		/// </summary>
		private VehicleSearchPageViewModel m_viewModel;

	}
}
