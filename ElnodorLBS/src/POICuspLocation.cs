/*
 * Adapts a POI into a cusp location: coordinates come from PoiLong and PoiLat, the name from
 * PoiName, and it is always enabled.
 */
namespace Elnodor.LBS
{
    public class POICuspLocation : CuspLocationBase
    {
        public POICuspLocation(POI poi)
            : base(poi.PoiLong, poi.PoiLat)
        {
            POI = poi;
        }

        public POI POI { get; private set; }

        public override bool Enabled
        {
            get { return true; }
        }

        public override string Name
        {
            get { return POI.PoiName; }
        }
    }
}
