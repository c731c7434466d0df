// Stands in for android.net.wifi: the Wi-Fi manager of the stand-in phone. Joining a network is handed
// to the device (DeviceHandoff kind "wifi").
using System.Collections.Generic;

namespace Android.Net.Wifi
{
    public class WifiNetworkSpecifier : Java.Lang.Object
    {
        internal string Ssid { get; set; }

        internal string Passphrase { get; set; }

        public class Builder : Java.Lang.Object
        {
            readonly WifiNetworkSpecifier specifier = new WifiNetworkSpecifier();

            public Builder SetSsid(string ssid)
            {
                specifier.Ssid = ssid;
                return this;
            }

            public Builder SetWpa2Passphrase(string passphrase)
            {
                specifier.Passphrase = passphrase;
                return this;
            }

            /// <summary>
            /// Returns the same specifier on every call, so setters used after Build change it,
            /// where Android builds a new object each time.
            /// </summary>
            public WifiNetworkSpecifier Build() => specifier;
        }
    }

    public class WifiConfiguration : Java.Lang.Object
    {
        public string Ssid { get; set; }

        public string PreSharedKey { get; set; }

        public int NetworkId { get; internal set; } = -1;

        public Java.Util.BitSet AllowedKeyManagement { get; set; } = new Java.Util.BitSet(8);

        public static class KeyMgmt
        {
            public const int None = 0;
            public const int WpaPsk = 1;
        }
    }

    public class WifiInfo : Java.Lang.Object
    {
        internal WifiInfo(string ssid, int networkId)
        {
            SSID = ssid;
            NetworkId = networkId;
        }

        /// <summary>Quoted, as Android reports it ("&lt;unknown ssid&gt;" when none).</summary>
        public string SSID { get; }

        public int NetworkId { get; }
    }

    public class WifiManager : Java.Lang.Object
    {
        readonly List<WifiConfiguration> networks = new List<WifiConfiguration>();
        WifiConfiguration connected;

        internal WifiManager()
        {
        }

        public bool IsWifiEnabled => true;

        public WifiInfo ConnectionInfo => connected == null ? new WifiInfo("<unknown ssid>", -1) : new WifiInfo(connected.Ssid, connected.NetworkId);

        /// <summary>
        /// Ids run 1, 2, 3 in order of adding and no network is refused, where Android can return
        /// -1.
        /// </summary>
        public int AddNetwork(WifiConfiguration config)
        {
            config.NetworkId = networks.Count + 1;
            networks.Add(config);
            return config.NetworkId;
        }

        public bool EnableNetwork(int netId, bool attemptConnect)
        {
            var network = networks.Find(n => n.NetworkId == netId);
            if (network == null)
            {
                return false;
            }

            if (attemptConnect)
            {
                connected = network;
                Xamarin.Essentials.DeviceHandoff.Hand("wifi", "join " + network.Ssid);
            }

            return true;
        }

        public bool DisableNetwork(int netId)
        {
            if (connected != null && connected.NetworkId == netId)
            {
                Xamarin.Essentials.DeviceHandoff.Hand("wifi", "leave " + connected.Ssid);
                connected = null;
            }

            return networks.Exists(n => n.NetworkId == netId);
        }

        public bool Disconnect()
        {
            if (connected != null)
            {
                Xamarin.Essentials.DeviceHandoff.Hand("wifi", "leave " + connected.Ssid);
                connected = null;
            }

            return true;
        }

        /// <summary>
        /// Always true without reconnecting anything.
        /// </summary>
        public bool Reconnect() => true;
    }
}
