/*
 * Lets the user pick a route start or destination by tapping the shared map, then returns to the
 * previous page. An initiated arrival enables hits on CuspSelectComponent and subscribes to
 * StartOrDestSet. It also turns off hold-search, view tap hits and favorite hits, so a tap can
 * only pick a point. An initiated departure reverses each of these switches and closes the current
 * bubble. Tomb-back handling matches the other map pages: arrival redirects to the main map, and
 * departure only clears the flag.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Elnodor.WindowsPhone;

using Elnodor.LBS;

using Rendarix.View.Common;


namespace Rendarix.View.ValdeVex
{
    public partial class SetRGLocationPage : PhoneApplicationPage, MapPanel.IMapPanelPage
    {
        private MapPanel m_mapPanel;

        // 打开小页面前的XNA状态
        private bool m_lastXNARunState = true;

        public SetRGLocationPage()
        {
            InitializeComponent();
        }

        #region 导航
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            if (GlobalPhoneResource.IsTombBack)
            {
                NavigationServiceEx.NavigatedToMainMapPage(this.NavigationService);

                return;
            }

            // Fetched before the initiator check because OnNavigatedFrom and the interface members
            // use it on every navigation except tomb-back.
            m_mapPanel = MapPanel.GetInstance();          

            if (e.IsNavigationInitiator)
            {
                SystemTray.ProgressIndicator = GlobalProgressIndicator.Current;

                // Cusp selection is switched on, and the other map tap handlers are switched off
                // below, so a tap picks a point and does nothing else.
                m_mapPanel.CuspSelectComponent.Enabled = true;
                m_mapPanel.CuspSelectComponent.HitEnabled = true;

                m_mapPanel.CuspSelectComponent.StartOrDestSet += OnStartOrDestSet;
                m_mapPanel.CuspSelectComponent.StartOrDest = m_mapPanel.CuspSelectComponent.StartOrDest;

                m_mapPanel.HoldSearchComponent.Enabled = false;
                m_mapPanel.ViewComponent.TapHitEnabled = false;
                m_mapPanel.FavoriteComponent.HitEnabled = false;
            }

            // Unlike FavoriteDetailPage, MapPanel is attached after the component switches are
            // set, and this happens for both initiated and non-initiated arrivals.
            m_mapPanel.OnNavigatedTo(this, e);

            base.OnNavigatedTo(e);
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            if (GlobalPhoneResource.IsTombBack)
            {
                GlobalPhoneResource.IsTombBack = false;

                return;
            }
    
            if (e.IsNavigationInitiator)
            {
                // Each switch set on arrival is reversed here; without the unsubscription, a later
                // visit would run OnStartOrDestSet twice.
                m_mapPanel.CuspSelectComponent.StartOrDestSet -= OnStartOrDestSet;
                m_mapPanel.CuspSelectComponent.Enabled = false;
                m_mapPanel.CuspSelectComponent.HitEnabled = false;

                m_mapPanel.HoldSearchComponent.Enabled = true;
                m_mapPanel.ViewComponent.TapHitEnabled = true;
                m_mapPanel.FavoriteComponent.HitEnabled = true;
                m_mapPanel.BubbleComponent.BreakCurrentBubble();                
            }

            m_mapPanel.OnNavigatedFrom(e);

            base.OnNavigatedFrom(e);
        }
        #endregion

        #region MapPanel.IMapPanelPage 成员
       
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
        /// Backed by a field that starts as true, so MapPanel reads true before it ever writes a
        /// value.
        /// </summary>
        bool MapPanel.IMapPanelPage.LastXNARunState
        {
            get
            {
                return m_lastXNARunState;
            }
            set
            {
                m_lastXNARunState = value;
            }
        }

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
        /// Once a start or destination is set, ReserveRoute is cleared for the page being returned
        /// to, and the page goes back without running any other handlers.
        /// </summary>
        private void OnStartOrDestSet(object sender, System.EventArgs e)
        {
            NavigationParameter.ReserveRoute = false;
            NavigationService.GoBack();
        }
    }
}
