/*
 * Two token request kinds, valued by order: ATTACH 0 and DETACH 1.
 */
namespace LormeBex.Core.Service.Api.Request;
public enum TokenRequestType
{
    ATTACH,
    DETACH
}
