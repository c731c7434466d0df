namespace LormeBex.Core.Service.Api.Response
{
    /// <summary>
    /// A response of the controller's IO board that the app passes on without reading.
    /// </summary>
    public class IoBoardSmartGuardResponse
    {
    }
}
