namespace LormeBex.Core.Service.Api.Endpoints
{
    /// <summary>
    /// A Wi-Fi network the SmartComfort controller sees.
    /// </summary>
    public class SmartComfortNetworkResponse
    {
        public string SSID { get; set; }
    }
}
