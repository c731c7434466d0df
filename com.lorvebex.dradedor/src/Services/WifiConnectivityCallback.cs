using System.Threading.Tasks;
using Android.Content;
using Android.Net;
using Android.Net.Wifi;
using Android.Runtime;

namespace com.lorvebex.dradedor.Services
{
    /// <summary>
    /// Completes the given task once: true on the first available network, false if one is lost
    /// first or none is found; later events are ignored.
    /// </summary>
    public class WifiConnectivityCallback : ConnectivityManager.NetworkCallback
    {
        private readonly TaskCompletionSource<bool> _tcs;
        
        public WifiConnectivityCallback(TaskCompletionSource<bool> tcs)
        {
            _tcs = tcs;
        }

        public override void OnAvailable(Network network)
        {
            _tcs.TrySetResult(true);
        }

        public override void OnLost(Network network)
        {
            _tcs.TrySetResult(false);
        }

        public override void OnUnavailable()
        {
            _tcs.TrySetResult(false);
        }
    }
}
