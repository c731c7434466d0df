/*
 * Joins and leaves a Wi-Fi network by SSID and WPA2 passphrase. On API 29 and above it files a
 * network request whose callback owns the result task, and the callback is kept so
 * DisconnectFromSsid can unregister it. Below that level it adds and enables a WifiConfiguration
 * and decides success at once by comparing the connected SSID.
 */
using System;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Net;
using Android.Net.Wifi;
using Android.OS;

using Java.Util;

using LormeBex.Core.Service;

namespace com.lorvebex.dradedor.Services
{
  public class WifiService : IWifiService
  {
    // The request that joined a device's network (API 29 and above); unregistering it leaves that network.
    ConnectivityManager.NetworkCallback networkCallback;

    public Task<bool> ConnectToSsid(string ssid, string password)
    {
      // On the older path this task is completed before returning, while on the newer one only the
      // callback can complete it.
      TaskCompletionSource<bool> taskCompletion = new TaskCompletionSource<bool>();

      if (Build.VERSION.SdkInt >= BuildVersionCodes.Q)
      {
        var wifiNetworkSpecifier = new WifiNetworkSpecifier.Builder().SetSsid(ssid).SetWpa2Passphrase(password).Build();

        var builder = new NetworkRequest.Builder().AddTransportType(TransportType.Wifi).SetNetworkSpecifier(wifiNetworkSpecifier);
        var request = builder.Build();

        var connectivityManager = (ConnectivityManager)Application.Context.GetSystemService(Context.ConnectivityService);

        // Each call replaces the stored callback, so DisconnectFromSsid unregisters only the
        // latest request.
        networkCallback = new WifiConnectivityCallback(taskCompletion);

        connectivityManager.RequestNetwork(request, networkCallback);
      }
      else
      {
        WifiManager wifiManager = (WifiManager)Application.Context.GetSystemService(Context.WifiService);

        var wifiConfig = new WifiConfiguration()
        {
          Ssid = "\"" + ssid + "\"",
          PreSharedKey = "\"" + password + "\"",
          AllowedKeyManagement = new BitSet(1)
        };
        // The one-bit set marks WPA-PSK as the allowed key management.
        wifiConfig.AllowedKeyManagement.Set(WifiConfiguration.KeyMgmt.WpaPsk);

        var networkId = wifiManager.AddNetwork(wifiConfig);
        // Passing true asks the system to connect to this network.
        wifiManager.EnableNetwork(networkId, true);
        wifiManager.Reconnect();
        // Read after joining; Android reports the SSID quoted, as it was configured.
        var wifiConnectionInfo = wifiManager.ConnectionInfo;
        // For example, ssid Home is stored as "Home" with its quotes, and success needs SSID to
        // equal that quoted form.
        var isSuccess = wifiConnectionInfo.SSID.Equals(wifiConfig.Ssid);

        taskCompletion.SetResult(isSuccess);
      }

      return taskCompletion.Task;
    }

    public void DisconnectFromSsid(string ssid)
    {
      try
      {
        if (Build.VERSION.SdkInt >= BuildVersionCodes.Q)
        {
          var connectivityManager = (ConnectivityManager)Application.Context.GetSystemService(Context.ConnectivityService);

          connectivityManager.UnregisterNetworkCallback(networkCallback);
        }
        else
        {
          WifiManager wifiManager = (WifiManager)Application.Context.GetSystemService(Context.WifiService);
          // Disables the currently connected network by its id, then disconnects.
          wifiManager.DisableNetwork(wifiManager.ConnectionInfo.NetworkId);
          wifiManager.Disconnect();
        }
      }
      catch (Exception) { }
    }
  }
}
