/*
 * Online is zero, so an unset ConnectionStatus reads as Online.
 */
namespace LormeBex.Core.Service.Api.Response;
public enum ConnectionStatus
{
    Online = 0,
    Offline = 1
}
