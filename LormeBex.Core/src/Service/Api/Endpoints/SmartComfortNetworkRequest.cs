namespace LormeBex.Core.Service.Api.Endpoints
{
    /// <summary>
    /// The Wi-Fi network the SmartComfort controller is to join.
    /// </summary>
    public class SmartComfortNetworkRequest
    {
        public string SSID { get; set; }
        public string Password { get; set; }
    }
}
