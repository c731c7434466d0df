using FluentResults;
using LormeBex.Core.Localization;

namespace LormeBex.Core.Service.Api
{
    /// <summary>
    /// The device reports no network, so the backend was not called.
    /// </summary>
    public class ConnectionError : Error
    {
        public ConnectionError() : base(Strings.CheckYourInternetConnection)
        {
        }
    }
}
