// Stand-in for Microsoft.Phone.Net.NetworkInformation: the network state, settable here.
namespace Microsoft.Phone.Net.NetworkInformation
{
    public static class DeviceNetworkInformation
    {
        public static bool IsNetworkAvailable { get; set; } = true;
    }

    public enum NetworkInterfaceType { None, Wireless80211, MobileBroadbandGsm }

    /// <summary>The interface the phone's traffic goes over.</summary>
    public static class NetworkInterface
    {
        public static NetworkInterfaceType NetworkInterfaceType { get; set; } = NetworkInterfaceType.Wireless80211;
    }
}
