/*
 * Shows the details of one public transport line as a Silverlight list, and can switch to the
 * shared XNA map panel, which draws the line's shape and its station bubbles. Each time the page
 * is navigated to, it takes the MapPanel singleton and hands itself to it. It hooks the bus
 * component's bubble events only on navigations it starts, and unhooks them the same way. Whether
 * the map or the list is showing is decided by whether the XNA framework is running, for both the
 * toggle button and the back key. Bubble taps lead to POI details, a search around the station, or
 * a route with the station as destination.
 */
using Rendarix.View.Common;
using static Rendarix.View.ValdeVex.MapPanel;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Elnodor.LBS;
using Elnodor.WindowsPhone;
using Elnodor.LBS.View;
using Microsoft.Xna.Framework;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Rendarix.View.ValdeVex
{
	public partial class PublicTransportDetailPage : PhoneApplicationPage, IMapPanelPage
	{
		/// <summary>
		/// Field initializers have already built both application bar items before this body runs,
		/// so their handlers can be wired and the items added right after InitializeComponent.
		/// </summary>
		public PublicTransportDetailPage()
		{
			InitializeComponent();
			DisplayButton.Click += ApplicationBarIconButton_Click;
			TurnBackMenuItem.Click += TurnBackButtonClick;
			ApplicationBar.Buttons.Add(DisplayButton);
			ApplicationBar.MenuItems.Add(TurnBackMenuItem);
		}


		#region Event Handlers
		/// <summary>
		/// Asks the XNA framework whether it is running rather than keeping a page flag, so this
		/// button and OnBackKeyPress always agree on which view is shown.
		/// </summary>
		private void ApplicationBarIconButton_Click(object sender, EventArgs e)
		{
			if (m_mapPanel.XNAPageFramework.IsRunning)
			{
				SwitchSilverlight();
			}
			else
			{
				SwitchXNA();
			}
		}

		/// <summary>
		/// The list comes back at once, but the bus and back/forward components are disabled only
		/// in the AsyncStop callback, so they stay active until the framework has actually stopped.
		/// </summary>
		private void SwitchSilverlight()
		{
			ViewTextBlock.Visibility = Visibility.Collapsed;
			BorderCanvas.Visibility = Visibility.Collapsed;
			PublicTransportDetailGrid.Visibility = Visibility.Visible;
			DisplayButton.IconUri = new Uri("/Images/AppBar/appbar.transform.up.png", UriKind.Relative);
			m_mapPanel.XNAPageFramework.AsyncStop
			(
				() =>
				{
					m_mapPanel.BackForwardComponent.Enabled = false;
					m_mapPanel.BusComponentEx.Enabled = false;
				}
			);

		}

		/// <summary>
		/// The line shape is pushed from the view model on every switch, before the components are
		/// enabled and before Run. Thanks to m_needSetMap, LocateAndZoom happens only on the first
		/// switch for this page instance, so later switches keep the user's current map position.
		/// </summary>
		private void SwitchXNA()
		{
			PublicTransportDetailGrid.Visibility = Visibility.Collapsed;
			ViewTextBlock.Visibility = Visibility.Visible;
			BorderCanvas.Visibility = Visibility.Visible;
			DisplayButton.IconUri = new Uri("/Images/AppBar/appbar.transform.down.png", UriKind.Relative);
			m_mapPanel.BusComponentEx.SetPublicTransportShape(m_viewModel.BusLineInfo);
			m_mapPanel.BusComponentEx.Enabled = true;
			m_mapPanel.BackForwardComponent.Enabled = true;
			if (m_needSetMap)
			{
				m_needSetMap = false;
				m_mapPanel.BusComponentEx.LocateAndZoom();
			}
			m_mapPanel.XNAPageFramework.Run();
		}

		/// <summary>
		/// Paired with NavigateFromComponentUnregister. Both run only when e.IsNavigationInitiator
		/// is true, which keeps the += and -= balanced so the shared BusComponentEx does not
		/// collect duplicate handlers.
		/// </summary>
		private void NavigateToComponentRegister()
		{
			m_mapPanel.BusComponentEx.Enabled = true;
			m_mapPanel.BackForwardComponent.Enabled = true;
			m_mapPanel.BusComponentEx.BubbleHit += OnBusComponentExBubbleHit;
			m_mapPanel.BusComponentEx.LeftBubbleButtonHitted += BusComponentEx_LeftBubbleButtonHitted;
			m_mapPanel.BusComponentEx.RightBubbleButtonHitted += BusComponentEx_RightBubbleButtonHitted;
		}

		/// <summary>
		/// The POI is built from the station whose bubble is currently open and passed through
		/// NavigationParameter, where the POI detail page picks it up.
		/// </summary>
		private void OnBusComponentExBubbleHit(object sender, EventArgs e)
		{
			NavigationParameter.POI = new POI()
			{
				PoiName = m_mapPanel.BusComponentEx.StationName,
				PoiLong = m_mapPanel.BusComponentEx.StationLongitude,
				PoiLat = m_mapPanel.BusComponentEx.StationLatitude,
				PoiType = POITextureTable.BusIconString,
			};

			NavigationServiceEx.NavigatedToPOIDetailPage(NavigationService);
		}

		/// <summary>
		/// Makes the tapped station the route destination through SetEndPoint.
		/// </summary>
		private void BusComponentEx_RightBubbleButtonHitted(object sender, EventArgs e)
		{
			POI busPOI = new POI()
			{
				PoiName = m_mapPanel.BusComponentEx.StationName,
				PoiLong = m_mapPanel.BusComponentEx.StationLongitude,
				PoiLat = m_mapPanel.BusComponentEx.StationLatitude,
				PoiType = POITextureTable.BusIconString,
			};
			SetEndPoint(busPOI);
		}

		private void BusComponentEx_LeftBubbleButtonHitted(object sender, EventArgs e)
		{
			// The point is built with longitude as X and latitude as Y.
			NavigationParameter.AroundSearchCoordinate = new Microsoft.Xna.Framework.Point(m_mapPanel.BusComponentEx.StationLongitude, m_mapPanel.BusComponentEx.StationLatitude);
			NavigationServiceEx.NavigatedToClassSearchPage(NavigationService);
		}

		/// <summary>
		/// The destination is stored on the shared RouteCuspComponent before navigating, because
		/// the route result page reads it from there.
		/// </summary>
		private void SetEndPoint(POI poi)
		{
			RouteCuspComponent routeCuspComponent = m_mapPanel.RouteCuspComponent;
			routeCuspComponent.SetDestination(new POICuspLocation(poi));
			NavigationServiceEx.NavigatedToRouteResultPage(NavigationService);
		}

		private void OnPOIHitted(object sender, POIHittedEventArgs e)
		{
			NavigationParameter.POI = e.POI;
			NavigationServiceEx.NavigatedToPOIDetailPage(NavigationService);
		}

		private void NavigateFromComponentUnregister()
		{
			m_mapPanel.BusComponentEx.Enabled = false;
			m_mapPanel.BackForwardComponent.Enabled = false;

			m_mapPanel.BusComponentEx.BubbleHit -= OnBusComponentExBubbleHit;
			m_mapPanel.BusComponentEx.LeftBubbleButtonHitted -= BusComponentEx_LeftBubbleButtonHitted;
			m_mapPanel.BusComponentEx.RightBubbleButtonHitted -= BusComponentEx_RightBubbleButtonHitted;
		}

		#endregion


		#region IMapPanelPage


		/// <summary>
		/// These explicit IMapPanelPage members give MapPanel access to this page and its XAML
		/// elements after OnNavigatedTo hands the page to m_mapPanel.OnNavigatedTo.
		/// </summary>
		PhoneApplicationPage IMapPanelPage.Page
		{
			get
			{
				return this;
			}
		}

		Panel IMapPanelPage.LayoutRoot
		{
			get { return LayoutRoot; }
		}

		bool IMapPanelPage.AutoModifyApplication
		{
			get { return true; }
		}

		bool IMapPanelPage.AutoModifySystemtray
		{
			get { return true; }
		}

		/// <summary>
		/// Plain storage that the interface exposes; no code in this page reads or writes it.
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

		private bool AroundSwitch
		{
			get;
			set;
		}

		#endregion //IMapPanelPage

		/// <summary>
		/// The tapped button's DataContext must be a BusLineInfo.Station. The view switches to the
		/// map first, so the shape is set and XNA is running before that station's bubble pops up.
		/// </summary>
		private void OnStationItemClick(object sender, System.Windows.Input.GestureEventArgs e)
		{
			BusLineInfo.Station station = (BusLineInfo.Station)((sender as Button).DataContext);
			SwitchXNA();
			m_mapPanel.BusComponentEx.Popup(station, true);
		}

		#region Overrides

		/// <summary>
		/// While the map is showing, Back returns to the list and cancels leaving the page;
		/// otherwise Back navigates as usual.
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
		/// After a tombstone resume the page redirects to the main map and skips all setup. For New
		/// or Forward navigation it builds a fresh view model from NavigationParameter.BusLineInfo.
		/// When the page is re-entered any other way, it keeps its view model and re-applies its
		/// line shape to the shared bus component.
		/// </summary>
		protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
		{
			if (GlobalPhoneResource.IsTombBack)
			{
				NavigationServiceEx.NavigatedToMainMapPage(NavigationService);
				return;
			}

			m_mapPanel = MapPanel.GetInstance();

			if (e.IsNavigationInitiator)
			{
				NavigateToComponentRegister();
			}
			m_mapPanel.OnNavigatedTo(this, e);

			switch (e.NavigationMode)
			{
			case System.Windows.Navigation.NavigationMode.New:
			case System.Windows.Navigation.NavigationMode.Forward:
				SystemTray.ProgressIndicator = GlobalProgressIndicator.Current;
				AroundSwitch = true;
				PublicTransportDetailPivot.Visibility = Visibility.Visible;
				m_viewModel = new PublicTransportDetailPageViewModel(NavigationParameter.BusLineInfo, m_mapPanel.BusComponentEx, Dispatcher);
				DataContext = m_viewModel;
				break;
			default:
				if (e.IsNavigationInitiator)
				{
					m_mapPanel.BusComponentEx.SetPublicTransportShape(m_viewModel.BusLineInfo);
				}
				break;
			}

			base.OnNavigatedTo(e);
		}

		protected override void OnNavigatedFrom(System.Windows.Navigation.NavigationEventArgs e)
		{
			// This path matches the redirect in OnNavigatedTo, where m_mapPanel was never
			// assigned. Clearing the flag here and returning early keeps the null panel from being
			// used.
			if (GlobalPhoneResource.IsTombBack)
			{
				GlobalPhoneResource.IsTombBack = false;
				return;
			}

			m_mapPanel.OnNavigatedFrom(e);

			if (e.IsNavigationInitiator)
			{
				NavigateFromComponentUnregister();
			}
			base.OnNavigatedFrom(e);
		}
		#endregion

		/// <summary>
		/// Clears the route search state, any open bubble and the route endpoints before jumping to
		/// the main map page.
		/// </summary>
		private void TurnBackButtonClick(object sender, EventArgs e)
		{
			NavigationParameter.RouteSearchPageState = null;
			m_mapPanel.BubbleComponent.BreakCurrentBubble();
			m_mapPanel.RouteCuspComponent.ClearSourceAndDest();
			NavigationServiceEx.NavigatedToMainMapPage(NavigationService);
		}


		/// <summary>
		/// The shared MapPanel instance, fetched again on each non-tombstone OnNavigatedTo.
		/// </summary>
		private MapPanel m_mapPanel;
		private PublicTransportDetailPageViewModel m_viewModel;

		/// <summary>
		/// Starts with the "up" icon, which matches the list view shown first. SwitchXNA changes it
		/// to "down" and SwitchSilverlight changes it back.
		/// </summary>
		private Microsoft.Phone.Shell.ApplicationBarIconButton DisplayButton = new Microsoft.Phone.Shell.ApplicationBarIconButton()
		{
			IconUri = new Uri(@"/Images/AppBar/appbar.transform.up.png", UriKind.Relative),
			Text = "切换显示",
		};

		private ApplicationBarMenuItem TurnBackMenuItem = new ApplicationBarMenuItem()
		{
			Text = "快速返回",
		};

		//是否需要主MapPanel定位 
		private bool m_needSetMap = true;
	}
}
