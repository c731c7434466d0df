namespace LormeBex.Core.Service.Api.Response
{
    /// <summary>
    /// Part of the Parameter response that the app passes on without reading.
    /// </summary>
    public class Option
    {
    }
}
