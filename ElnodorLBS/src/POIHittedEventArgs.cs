/*
 * Event data carrying the POI that was hit.
 */
using System;

namespace Elnodor.LBS
{
    public class POIHittedEventArgs:EventArgs
    {
        public POI POI
        {
            get;
            set;
        }
    }
}
