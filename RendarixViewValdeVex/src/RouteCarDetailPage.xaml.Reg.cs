/*
 * Wires the car-route detail page into the shared map panel: it builds the app bar, toggles
 * between the step list and the XNA map showing the route, and on entry switches off the map's
 * other tap interactions while this page owns it. Leaving the page turns them back on. Only the
 * Car vehicle type is handled when showing the map. The explicit IMapPanelPage members hand the
 * map panel this page's XAML elements.
 */
using System;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using System.Windows;
using Microsoft.Phone.Shell;
using Elnodor.LBS;
using System.Windows.Controls;
using Elnodor.WindowsPhone;
using Rendarix.View.Common;
using Microsoft.Xna.Framework.Graphics;

namespace Rendarix.View.ValdeVex
{
    public partial class RouteCarDetailPage : PhoneApplicationPage, MapPanel.IMapPanelPage
    {
        /// <summary>
        /// True until the first display-button map showing locates and zooms to the route.
        /// OnCarDetailItemClick sets it back to true.
        /// </summary>
        private bool m_needSetMap = true;
        private ApplicationBarIconButton DisplayButton = new ApplicationBarIconButton()
        {
            IconUri = new Uri("/Images/AppBar/appbar.transform.up.png", UriKind.Relative),
            Text = "切换显示"            
        };

        private ApplicationBarMenuItem TurnBackMenuItem = new ApplicationBarMenuItem()
        {
            Text = "快速返回"
        };

        /// <summary>
        /// The button and menu item are added in code, so the ApplicationBar declared in XAML must
        /// exist once InitializeComponent returns.
        /// </summary>
        public RouteCarDetailPage()
        {            
            InitializeComponent();
            DisplayButton.Click += ApplicationBarIconButton_Click;
            TurnBackMenuItem.Click += TurnBackButtonClick;
            this.ApplicationBar.Buttons.Add(DisplayButton);
            this.ApplicationBar.MenuItems.Add(TurnBackMenuItem);
        }
        #region 界面相应
        /// <summary>
        /// Shows the whole route on the map, or returns to the list if the map is already running.
        /// Any open bubble is closed first.
        /// </summary>
        private void ApplicationBarIconButton_Click(object sender, EventArgs e)
        {
            if (m_mapPanel.XNAPageFramework.IsRunning)
            {
                SwitchSilverlight();
            }
            else
            {
                ShowViewPage();
                m_mapPanel.BubbleComponent.BreakCurrentBubble();
                // Only VehicleType.Car is handled here; any other type throws
                // NotImplementedException.
                switch (NavigationParameter.VehicleType)
                {
                    case VehicleType.Car:
                        m_mapPanel.RGComponent.Enabled = true;
                        m_mapPanel.RGComponent.SetData(NavigationParameter.DividedRGRoute);
                        if (m_needSetMap)
                        {
                            m_needSetMap = false;
                            m_mapPanel.RGComponent.LocateAndZoom();
                        }
                        m_mapPanel.BackForwardComponent.Enabled = NavigationParameter.DividedRGRoute.RGRoute.Links.Length > 1;
                        m_mapPanel.XNAPageFramework.Run();
                        break;
                    default:
                        throw new NotImplementedException();
                }                                       
            }
        }

        /// <summary>
        /// The RG and back/forward components are disabled inside the AsyncStop callback, so they
        /// stay enabled until the XNA framework has actually stopped.
        /// </summary>
        private void SwitchSilverlight()
        {
            ViewTextBlock.Visibility = System.Windows.Visibility.Collapsed;
            BorderCanvas.Visibility = System.Windows.Visibility.Collapsed;
            RouteDetailPanel.Visibility = Visibility.Visible;
            DisplayButton.IconUri = new Uri("/Images/AppBar/appbar.transform.up.png", UriKind.Relative);
            m_mapPanel.XNAPageFramework.AsyncStop(()=> 
            {
                m_mapPanel.BackForwardComponent.Enabled = false;
                m_mapPanel.RGComponent.Enabled = false;
            });
        }

        private void OnXNAStopped(object sender, EventArgs e)
        {

        }       
        /// <summary>
        /// While this page owns the map, it turns off favorite hits, tap hits, hold-search, route
        /// point editing and the my-location bubble, and sets ReserveRoute. RG is enabled only for
        /// cars.
        /// </summary>
        private void NavigateToComponentRegister()
        {
            switch (NavigationParameter.VehicleType)
            {
                case VehicleType.Car:
                    m_mapPanel.RGComponent.Enabled = true;
                    break;
                default:
                    break;
            }
            m_mapPanel.FavoriteComponent.HitEnabled = false;
            m_mapPanel.ViewComponent.TapHitEnabled = false;
            m_mapPanel.HoldSearchComponent.Enabled = false;
            m_mapPanel.RouteCuspComponent.SetEditable(false);
            NavigationParameter.ReserveRoute = true;            
            m_mapPanel.MyLocationBubbleComponent.Enabled = false;
        }
        /// <summary>
        /// Restores the interactions NavigateToComponentRegister turned off and disables RG and
        /// back/forward stepping. ReserveRoute is left as it was.
        /// </summary>
        private void NavigateFromComponentUnregister()
        {
            m_mapPanel.RGComponent.Enabled = false;
            m_mapPanel.BackForwardComponent.Enabled = false;
            m_mapPanel.ViewComponent.TapHitEnabled = true;
            m_mapPanel.FavoriteComponent.HitEnabled = true;
            m_mapPanel.HoldSearchComponent.Enabled = true;
            m_mapPanel.RouteCuspComponent.SetEditable(true);
            m_mapPanel.MyLocationBubbleComponent.Enabled = true;
        }
        /// <summary>
        /// Quick return discards the route search: it clears the saved search page state and the
        /// route's source and destination before going to the main map.
        /// </summary>
        private void TurnBackButtonClick(Object sender, EventArgs e)
        {
            m_mapPanel.BubbleComponent.BreakCurrentBubble();
            NavigationParameter.RouteSearchPageState = null;
            m_mapPanel.RouteCuspComponent.ClearSourceAndDest();
            NavigationServiceEx.NavigatedToMainMapPage(NavigationService);
        }

        
        #endregion

        #region IMapPanelPage 成员

        Microsoft.Phone.Controls.PhoneApplicationPage MapPanel.IMapPanelPage.Page
        {
            get { return this; }
        }
        Panel MapPanel.IMapPanelPage.LayoutRoot
        {
            // This page reports no layout root panel to the map panel.
            get { return null; }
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
        /// Plain auto-property storage with no logic of its own.
        /// </summary>
        bool MapPanel.IMapPanelPage.LastXNARunState
        { get; set; }
        System.Windows.Controls.TextBlock MapPanel.IMapPanelPage.ViewTextBlock
        {
            get { return this.ViewTextBlock; }
        }
        System.Windows.Controls.Border MapPanel.IMapPanelPage.OutsideBorder
        {
            get { return this.OutsideBorder; }
        }
        System.Windows.Controls.Border MapPanel.IMapPanelPage.InsideBorder
        {
            get { return this.InsideBorder; }
        }
        System.Windows.Controls.TextBlock MapPanel.IMapPanelPage.BorderTextBlock
        {
            get { return this.BorderTextBlock; }
        }

        #endregion
    }
}
