/*
 * Declares the state the route-detail page shares across its partial files: the map panel
 * singleton and the view model that pages through the route's driving steps.
 */
using Microsoft.Phone.Controls;
using System.Windows;
using Microsoft.Phone.Shell;
using Elnodor.LBS;
using System.Windows.Controls.Primitives;
using System.Windows.Controls;
using Elnodor.WindowsPhone;
using Rendarix.View;
using Elnodor.WindowsPhone.Device;
using Elnodor.WindowsPhone.Component.Bubbles;
using Microsoft.Xna.Framework.Graphics;

namespace Rendarix.View.ValdeVex
{
    public partial class RouteCarDetailPage
    {        
        private MapPanel m_mapPanel;
        private RouteCarDetailPageViewModel m_viewModel;
    }
}
