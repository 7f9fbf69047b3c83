namespace Rendarix.View.ValdeVex
{
    using System;
    using System.Device.Location;
    using Elnodor.LBS;

    /// <summary>
    /// RouteWalkDetailPage's ViewModel
    /// </summary>
    public class RouteWalkDetailPageViewModel : IDisposable
    {
        /// <summary>
        /// Initializes a new instance of the RouteWalkDetailPageViewModel class.
        /// </summary>
        /// <param name="walkRoute">WalkOrBusRoute</param>
        /// <param name="component">RouteCuspComponent</param>
        public RouteWalkDetailPageViewModel(WalkOrBusRoute walkRoute, RouteCuspComponent component)
        {
            // The names are copied once here, so later changes on the component do not show up.
            // component must not be null.
            this.WalkRoute = walkRoute;
            this.StartText = component.GetSourceName();
            this.DestinationText = component.GetDestName();
        }


        /// <summary>
        /// Gets or sets WalkRoute
        /// </summary>
        public WalkOrBusRoute WalkRoute { get; set; }


        /// <summary>
        /// Gets or sets StartText
        /// </summary>
        public string StartText { get; set; }

        /// <summary>
        /// Gets or sets DestinationText
        /// </summary>
        public string DestinationText { get; set; }

        /// <summary>
        /// Gets RouteDetailHeader
        /// </summary>
        public string RouteDetailHeader
        {
            get
            {
                return "路线详情";
            }
        }

        /// <summary>
        /// Gets StartPointIcon URI
        /// </summary>
        public string StartPointIcon
        {
            get
            {
                // Silverlight resource URI of the form /Assembly;component/path, pointing at an
                // image built into the Rendarix.View.ValdeVex assembly.
                return "/Rendarix.View.ValdeVex;component/Images/Route/StarPos.png";
            }
        }

        /// <summary>
        /// Gets DestinationPointIcon URI
        /// </summary>
        public string DestinationPointIcon
        {
            get
            {
                return "/Rendarix.View.ValdeVex;component/Images/Route/DestPos.png";
            }
        }


        /// <summary>
        /// Dispose()
        /// </summary>
        public void Dispose()
        {
            // Only the route reference is dropped; StartText and DestinationText keep their
            // values.
            this.WalkRoute = null;
        }
    }
}
