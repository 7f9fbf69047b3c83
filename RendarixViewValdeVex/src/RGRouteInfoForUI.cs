/*
 * Holds a divided route together with its header and detail text for display, and only code in
 * this assembly can set these values.
 */
using Elnodor.LBS;

namespace Rendarix.View.ValdeVex
{
    public class RGRouteInfoForUI
    {
        public DividedRGRoute<RouteData> DivideRGRoute
        {
            get;
            internal  set;
        }


        public string Header
        {
            get;
            internal  set;
        }


        public string Detail
        {
            get;
            internal set;
        }
    }
}
