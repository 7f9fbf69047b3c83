// Stand-in for the phone SDK's Microsoft.Phone.Controls.PageOrientation, for this project's phone
// host: the orientations a page can take (same values as the SDK's).
namespace Microsoft.Phone.Controls
{
    public enum PageOrientation
    {
        None = 0,
        Portrait = 1,
        Landscape = 2,
        PortraitUp = 5,
        PortraitDown = 9,
        LandscapeLeft = 18,
        LandscapeRight = 34,
    }
}
