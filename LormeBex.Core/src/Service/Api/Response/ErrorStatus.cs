/*
 * None is zero, so a default ErrorStatus means neither error nor warning.
 */
namespace LormeBex.Core.Service.Api.Response;
public enum ErrorStatus
{
    None = 0,
    Error = 1,
    Warning = 2,
}
