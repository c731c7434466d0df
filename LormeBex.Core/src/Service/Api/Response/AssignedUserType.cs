/*
 * Marks whether an assigned entry is a single user or a group.
 */
namespace LormeBex.Core.Service.Api.Response;

public enum AssignedUserType
{
    User,
    Group
}
