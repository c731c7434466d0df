/*
 * All is first and zero, so a default LogType is All.
 */
namespace LormeBex.Core.Service.Api.Response;
public enum LogType
{
    All,
    Error,
    Warning,
    Information,
    Invocation,
    Scheduled,
}
