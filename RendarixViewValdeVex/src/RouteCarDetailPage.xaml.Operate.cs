/*
 * Drives the car-route detail page: paging through step lists, showing the map overlay, handling
 * Back and navigation, and opening a tapped step on the map. On a fresh or forward arrival it
 * builds a view model from the route in NavigationParameter. On a return it restores the route
 * guidance component if the map is still running. Tapping a step while the map is stopped loads
 * the route into the RG component, selects that step and starts the XNA framework. m_needSetMap,
 * the display button and SwitchSilverlight come from the other partial file.
 */
using System;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using System.Windows;
using Microsoft.Phone.Shell;
using System.Windows.Controls.Primitives;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows.Input;
using Elnodor.WindowsPhone;
using Elnodor.LBS;
using Rendarix.View.Common;

namespace Rendarix.View.ValdeVex
{
    public partial class RouteCarDetailPage
    {          
        /// <summary>
        /// -1 on a fresh or forward arrival. Otherwise it holds the zero-based index of the last
        /// tapped step.
        /// </summary>
        int LinkIndex { get; set; }     
        /// <summary>
        /// Only swaps the visible panels and the icon. Callers start the XNA framework themselves.
        /// </summary>
        private void ShowViewPage()
        {
            RouteDetailPanel.Visibility = Visibility.Collapsed;
            ViewTextBlock.Visibility = System.Windows.Visibility.Visible;
            BorderCanvas.Visibility = System.Windows.Visibility.Visible;
            DisplayButton.IconUri = new Uri("/Images/AppBar/appbar.transform.down.png", UriKind.Relative);
        }
        private void OnNextButtonClick(object sender, System.Windows.Input.GestureEventArgs e)
        {
            m_viewModel.ForwardPage();
            // UpdateLayout runs first so the scroll viewer measures the new page content before
            // the scroll offset is applied.
            DetailScrollViewer.UpdateLayout();
            DetailScrollViewer.ScrollToVerticalOffset(0);
        }

        private void OnPerivousButtonClick(object sender, System.Windows.Input.GestureEventArgs e)
        {
            m_viewModel.BackwardPage();
            DetailScrollViewer.UpdateLayout();
            // Going back a page scrolls toward the end of the content, passing ActualHeight as the
            // offset.
            DetailScrollViewer.ScrollToVerticalOffset(DetailScrollViewer.ActualHeight);
        }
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
        /// On a tombstone resume this redirects to the main map and skips setup; OnNavigatedFrom
        /// then clears the flag. Here the components are registered before m_mapPanel.OnNavigatedTo
        /// is called.
        /// </summary>
        protected override void OnNavigatedTo(NavigationEventArgs e)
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
                case NavigationMode.New:
                case NavigationMode.Forward:
                    SystemTray.ProgressIndicator = GlobalProgressIndicator.Current;
                    RouteDetailPanel.Visibility = Visibility.Visible;
                    LinkIndex = -1;
                    // The view model receives the divided route and the route cusp component, and
                    // becomes the DataContext for the step list.
                    m_viewModel = new RouteCarDetailPageViewModel(NavigationParameter.DividedRGRoute, m_mapPanel.RouteCuspComponent);
                    DataContext = m_viewModel;
                    break;
                case NavigationMode.Back:
                default:
                    // Back and any other non-new mode restore the map only when the navigation
                    // came from inside the app and the map is still running. For example, a route
                    // with 1 link disables back/forward stepping.
                    if (e.IsNavigationInitiator && m_mapPanel.XNAPageFramework.IsRunning)
                    {
                        m_mapPanel.RGComponent.Enabled = true;
                        m_mapPanel.RGComponent.SetData(NavigationParameter.DividedRGRoute);
                        m_mapPanel.BackForwardComponent.Enabled = NavigationParameter.DividedRGRoute.RGRoute.Links.Length > 1;
                    }
                    break;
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
            m_mapPanel.OnNavigatedFrom(e);            
            if (e.IsNavigationInitiator)            
            {
                NavigateFromComponentUnregister();
            }
            base.OnNavigatedFrom(e);
        }

        /// <summary>
        /// Tapping a step toggles. While the map runs it returns to the list; otherwise it shows
        /// the map selected on that step.
        /// </summary>
        private void OnCarDetailItemClick(object sender, System.Windows.Input.GestureEventArgs e)
        {
            if (m_mapPanel.XNAPageFramework.IsRunning)
            {
                SwitchSilverlight();
                m_mapPanel.XNAPageFramework.AsyncStop(() =>
                {

                });                
            }
            else
            {
                ShowViewPage();                
                m_mapPanel.BackForwardComponent.Enabled = true;
                m_mapPanel.RGComponent.Enabled = true;
                // Converts the step's one-based LinkIndex into the zero-based index SetSelected
                // takes. For example, the step with LinkIndex 3 selects index 2.
                LinkIndex = (((sender as TextBlock).DataContext as RGLink).LinkIndex) - 1;
                m_mapPanel.RGComponent.SetData(m_viewModel.DividedRGRoute);
                m_mapPanel.RGComponent.SetSelected(LinkIndex, true, true, true);
                m_mapPanel.XNAPageFramework.Run();
                // Set after the map starts, so the next display-button tap frames the whole route
                // instead of this selected step.
                m_needSetMap = true;
            }
        }


    }
}
