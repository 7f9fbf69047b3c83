/*
 * View model for a route detail page. It holds one walk-or-bus route and the start and destination
 * names, which are read from the RouteCuspComponent when it is built; the header text and icon
 * paths are fixed.
 */
using System;
using Elnodor.LBS;

namespace Rendarix.View.ValdeVex
{
	public class RouteBusDetailPageViewModel : IDisposable
	{
		#region  Constructor
		/// <summary>
		/// The names are copied once here, so later changes to the component's source or
		/// destination do not show up in this view model.
		/// </summary>
		public RouteBusDetailPageViewModel(WalkOrBusRoute busRoute, RouteCuspComponent component)
		{
			BusRoute = busRoute;
			this.StartText = component.GetSourceName();
			this.DestinationText = component.GetDestName();
		}
		#endregion

		#region Property
		public WalkOrBusRoute BusRoute
		{
			get;
			set;
		}

		public string StartText
		{
			get;
			set;
		}

		public string DestinationText
		{
			get;
			set;
		}

		public string RouteDetailHeader
		{
			get { return "路线详情"; }
		}
		public string StartPointIcon
		{
			get { return "/Rendarix.View.ValdeVex;component/Images/Route/StarPos.png"; }
		}

		public string DestinationPointIcon
		{
			get { return "/Rendarix.View.ValdeVex;component/Images/Route/DestPos.png"; }
		}
		#endregion

		#region Implements IDispose

		/// <summary>
		/// Only drops the reference to the route; the text properties keep their values.
		/// </summary>
		public void Dispose()
		{
			this.BusRoute = null;
		}
		#endregion
	}


}
