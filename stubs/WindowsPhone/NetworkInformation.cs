// Stand-in for Microsoft.Phone.Net.NetworkInformation: the network state, settable here.
namespace Microsoft.Phone.Net.NetworkInformation
{
    public static class DeviceNetworkInformation
    {
        public static bool IsNetworkAvailable { get; set; } = true;
        public static bool IsWiFiEnabled { get; set; } = true;
    }
}
