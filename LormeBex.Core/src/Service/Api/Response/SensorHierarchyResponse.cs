/*
 * An internal type with no members, so it holds no data.
 */
namespace LormeBex.Core.Service.Api.Response
{
    internal class SensorHierarchyResponse
    {
    }
}
