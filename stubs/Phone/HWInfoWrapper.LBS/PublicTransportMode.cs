// Stand-in for the outside library HWInfoWrapper.LBS, for this project's phone host: the mode field
// of PublicTransportRouteInfo, which the device code uses as the conversion's flag (0 = initialise,
// 1 = convert).
namespace HWInfoWrapper.LBS
{
    public enum PublicTransportMode : byte
    {
        Bus = 0,
        Subway = 1,
    }
}
