/*
 * Holds a bus route together with header and detail strings for display, and only this assembly
 * can set them.
 */
using Elnodor.LBS;
namespace Rendarix.View.ValdeVex
{
    public class BusRouteInfoForUI
    {
        public WalkOrBusRoute BusRoute { get; internal set; }

        public string Header { get; internal set; }

        public string Detail { get; internal set; }
    }
}
