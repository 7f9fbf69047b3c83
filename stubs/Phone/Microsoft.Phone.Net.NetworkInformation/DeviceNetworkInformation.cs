// Stand-in for the phone SDK's Microsoft.Phone.Net.NetworkInformation.DeviceNetworkInformation, for
// this project's phone host: the host has no cellular network, so no operator.
namespace Microsoft.Phone.Net.NetworkInformation
{
    public static class DeviceNetworkInformation
    {
        public static string CellularMobileOperator
        {
            get { return ""; }
        }
    }
}
