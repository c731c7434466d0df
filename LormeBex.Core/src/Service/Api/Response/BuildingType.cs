/*
 * Five location kinds, SITE through ROOM, valued 0 to 4 by order.
 */
namespace LormeBex.Core.Service.Api.Response;

public enum BuildingType
{
    SITE,
    BUILDING,
    FLOOR,
    UNIT,
    ROOM
}
