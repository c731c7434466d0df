// Stand-in for Xamarin.Essentials' Connectivity: network access as this machine's network
// interfaces show it.
using System.Linq;
using System.Net.NetworkInformation;

namespace Xamarin.Essentials
{
    public enum NetworkAccess
    {
        None,
        Internet
    }

    public static class Connectivity
    {
        /// <summary>
        /// Internet while any network interface is up, loopback included (the backend stand-in
        /// is reached on 127.0.0.1; Linux reports loopback's state as unknown rather than up).
        /// </summary>
        public static NetworkAccess NetworkAccess
        {
            get
            {
                var anyUp = NetworkInterface.GetAllNetworkInterfaces().Any(n =>
                    n.OperationalStatus == OperationalStatus.Up
                    || (n.NetworkInterfaceType == NetworkInterfaceType.Loopback && n.OperationalStatus != OperationalStatus.Down));
                return anyUp ? NetworkAccess.Internet : NetworkAccess.None;
            }
        }
    }
}
