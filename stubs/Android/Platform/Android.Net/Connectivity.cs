// Stands in for android.net's connectivity manager: a network request for a Wi-Fi network is handed to
// the device (DeviceHandoff kind "wifi", "join SSID") and answered OnAvailable on the next loop turn.
using System;
using System.Collections.Generic;

namespace Android.Net
{
    public class Network : Java.Lang.Object
    {
        internal Network(string name)
        {
            Name = name;
        }

        internal string Name { get; }

        public override string ToString() => Name;
    }

    public enum TransportType
    {
        Cellular = 0,
        Wifi = 1,
        Bluetooth = 2,
        Ethernet = 3,
    }

    public class NetworkRequest : Java.Lang.Object
    {
        internal List<TransportType> Transports { get; } = new List<TransportType>();

        internal Java.Lang.Object Specifier { get; set; }

        public class Builder : Java.Lang.Object
        {
            readonly NetworkRequest request = new NetworkRequest();

            public Builder AddTransportType(TransportType transportType)
            {
                request.Transports.Add(transportType);
                return this;
            }

            public Builder RemoveCapability(NetCapability capability) => this;

            public Builder AddCapability(NetCapability capability) => this;

            public Builder SetNetworkSpecifier(Java.Lang.Object networkSpecifier)
            {
                request.Specifier = networkSpecifier;
                return this;
            }

            public NetworkRequest Build() => request;
        }
    }

    public enum NetCapability
    {
        Internet = 12,
        NotRestricted = 13,
        TrustedNetwork = 14,
        Validated = 16,
    }

    public class ConnectivityManager : Java.Lang.Object
    {
        readonly Dictionary<NetworkCallback, Network> requested = new Dictionary<NetworkCallback, Network>();

        internal ConnectivityManager()
        {
        }

        /// <summary>
        /// The callback always gets OnAvailable on a later loop turn, and OnUnavailable is never
        /// called. Registering the same callback again replaces its entry, where Android throws.
        /// </summary>
        public void RequestNetwork(NetworkRequest request, NetworkCallback networkCallback)
        {
            var what = request.Specifier is Android.Net.Wifi.WifiNetworkSpecifier wifi ? wifi.Ssid : string.Join(",", request.Transports);
            var network = new Network(what);
            lock (requested)
            {
                requested[networkCallback] = network;
            }

            Xamarin.Essentials.DeviceHandoff.Hand("wifi", "join " + what);
            StandIn.MainQueue.Instance.Post(() =>
            {
                lock (requested)
                {
                    if (!requested.ContainsKey(networkCallback))
                    {
                        return;
                    }
                }

                networkCallback.OnAvailable(network);
            });
        }

        /// <summary>
        /// A callback that was not registered is ignored here, where Android throws.
        /// </summary>
        public void UnregisterNetworkCallback(NetworkCallback networkCallback)
        {
            Network network;
            lock (requested)
            {
                if (!requested.TryGetValue(networkCallback, out network))
                {
                    return;
                }

                requested.Remove(networkCallback);
            }

            Xamarin.Essentials.DeviceHandoff.Hand("wifi", "leave " + network.Name);
        }

        public bool BindProcessToNetwork(Network network) => true;

        /// <summary>
        /// Always null, where Android returns the current default network.
        /// </summary>
        public Network ActiveNetwork => null;

        public class NetworkCallback : Java.Lang.Object
        {
            public virtual void OnAvailable(Network network)
            {
            }

            public virtual void OnLost(Network network)
            {
            }

            public virtual void OnUnavailable()
            {
            }
        }
    }
}
