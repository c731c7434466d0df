/*
 * Declaration order values these as ERROR 0 and WARNING 1.
 */
namespace LormeBex.Core.Service.Api.Response;
public enum ExceptionType
{
    ERROR,
    WARNING
}
