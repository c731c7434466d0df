/*
 * Declares the Refit calls for sites, buildings, their users and invitations, logs, energy
 * statistics and datapoints. The routes mix /siteapi and /api prefixes, so a single client base
 * address has to serve both. The interface has no access modifier, which keeps it internal to the
 * assembly.
 */
using FluentResults;
using LormeBex.Core.Model;
using LormeBex.Core.Service.Api.Request;
using LormeBex.Core.Service.Api.Response;
using Refit;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LormeBex.Core.Service.Api.Endpoints;

interface ISitesAndBuildingsApiEndpoint
{
    [Get("/siteapi/dradedor/devices/{uniqueId}/parameters")]
    Task<List<ParameterGroup>> GetParameters(string uniqueId);

    /// <summary>
    /// Refit binds placeholders by name rather than position, so the parameter order here need not
    /// match the query order. type, from and to are sent exactly as the caller formats them.
    /// </summary>
    [Get("/siteapi/buildings/{buildingId}/log?page={page}&pageSize={pageSize}&type={type}&from={fromDate}&to={toDate}")]
    Task<LogDataWrapper> GetLogData(int buildingId, string type,string fromDate, string toDate, int page, int pageSize);

    [Post("/siteapi/dradedor/datapoints")]
    Task<List<ParameterData>> GetDatapoints([Body] ParametersRequest parameters);

    /// <summary>
    /// This route sits under /api instead of /siteapi, unlike its neighbours.
    /// </summary>
    [Get("/api/dradedor/sensor-instances/{uniqueId}/latest-datapoint-values")]
    Task<LatestDatapointList> GetLatestDatapoints(string uniqueId);

    [Get("/siteapi/dradedor/sites-buildings")]
    Task<List<SitesAndBuildings>> GetSitesAndBuildings();

    [Get("/siteapi/dradedor/availability?sensorinstanceid={uniqueId}")]
    Task<SensorAvailability> GetSensorAvailablity(string uniqueId);

    [Get("/siteapi/dradedor/buildings/{buildingId}/assigned-users-groups")]
    Task<List<AssignedUser>> GetAssignedUsers(long buildingId);

    [Get("/siteapi/dradedor/buildings/{buildingId}/invited-users")]
    Task<List<InvitedUser>> GetInvitedUsers(long buildingId);

    [Post("/siteapi/dradedor/buildings/{buildingId}/invite-users")]
    Task InviteUsers(long buildingId, [Body] List<InviteUsersRequest> body);

    [Put("/siteapi/dradedor/buildings/{buildingId}/users-groups/unassign")]
    Task UnassignUsers(long buildingId, [Body] UnassignUserOrGroupRequest body);

    /// <summary>
    /// RenameBuilding and ChangeBuildingDescription PATCH the same route, so only the body type
    /// they send separates the two calls.
    /// </summary>
    [Patch("/siteapi/buildings/{buildingId}")]
    Task RenameBuilding(long buildingId, [Body] RenameBuildingRequest body);

    [Patch("/siteapi/buildings/{buildingId}")]
    Task ChangeBuildingDescription(long buildingId, [Body] ChangeBuildingDescriptionRequest body);

    /// <summary>
    /// Returns the response body as a raw string rather than a deserialised object.
    /// </summary>
    [Put("/siteapi/dradedor/buildings/{buildingId}/users/me/unassign")]
    Task<string> UnassignMeFromBuilding(long buildingId);

    [Get("/siteapi/dradedor/buildings/{buildingId}/statistics/{interval}")]
    Task<List<BuildingEnergyResponse>> GetEnergy(long buildingId, string interval);

    /// <summary>
    /// gdi goes into the path and no body is sent; for example, gdi "X1" puts to
    /// /siteapi/dradedor/buildings/setowner/X1.
    /// </summary>
    [Put("/siteapi/dradedor/buildings/setowner/{gdi}")]
    Task AssignMeToBuilding(string gdi);

    [Get("/siteapi/buildings/{buildingId}")]
    Task<BuildingSite> GetBuildingSite(long buildingId);
}
