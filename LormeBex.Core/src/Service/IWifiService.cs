/*
 * Connects to a Wi-Fi network by SSID and password, returning a success flag asynchronously, and
 * disconnects synchronously.
 */
using System.Threading.Tasks;

namespace LormeBex.Core.Service
{
    public interface IWifiService
    {
        Task<bool> ConnectToSsid(string ssid, string password);

        void DisconnectFromSsid(string ssid);
    }
}
