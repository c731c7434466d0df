using LormeBex.Core.Service.Api.Request;
using LormeBex.Core.Service.Api.Response;
using Refit;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LormeBex.Core.Service.Api.Endpoints
{
    /// <summary>
    /// Sites, buildings and their users. Building ids are long, except in GetLogData.
    /// </summary>
    public interface ISitesAndBuildingsApiEndpoint
    {
        [Get("/v1/gdi/{uniqueId}/parameters/groups")]
        Task<List<ParameterGroup>> GetParameters(string uniqueId);

        /// <summary>
        /// page and pageSize are written into the query-string template, so both are always sent.
        /// </summary>
        [Get("/v1/gdi/{buildingId}/{type}/{fromDate}/{toDate}/logs?page={page}&pageSize={pageSize}")]
        Task<LogDataWrapper> GetLogData(int buildingId, string type, string fromDate, string toDate, int page, int pageSize);

        /// <summary>
        /// The request object is flattened into query parameters, and collection properties are
        /// joined with commas.
        /// </summary>
        [Get("/v1/parameters/datapoints/latest")]
        Task<List<ParameterData>> GetDatapoints([Query(CollectionFormat.Csv)]ParametersRequest parameters);

        [Get("/v1/gdi/{uniqueId}/datapoints/latest?include_actions=true&include_bookables=true")]
        Task<LatestDatapointList> GetLatestDatapoints(string uniqueId);

        [Get("/v1/gdi/sites-and-buildings")]
        Task<List<SitesAndBuildings>> GetSitesAndBuildings();

        [Get("/v1/gdi/{uniqueId}/availability")]
        Task<SensorAvailability> GetSensorAvailablity(string uniqueId);

        [Get("/v1/building/{buildingId}/users")]
        Task<List<AssignedUser>> GetAssignedUsers(long buildingId);

        [Get("/v1/building/{buildingId}/users/invite/temporarygroup")]
        Task<List<InvitedUser>> GetInvitedUsers(long buildingId);

        /// <summary>
        /// Posts the whole list in one body. An empty list still sends a request.
        /// </summary>
        [Post("/v1/building/{buildingId}/users/invite/temporarygroup")]
        Task InviteUsers(long buildingId, [Body]List<InviteUsersRequest> body);

        [Post("/v1/building/{buildingId}/users/unassign")]
        Task UnassignUsers(long buildingId, [Body]UnassignUserOrGroupRequest body);

        [Post("/v1/building/{buildingId}/rename")]
        Task RenameBuilding(long buildingId, [Body]RenameBuildingRequest body);

        [Post("/v1/building/{buildingId}/description/change")]
        Task ChangeBuildingDescription(long buildingId, [Body]ChangeBuildingDescriptionRequest body);

        /// <summary>
        /// The response body is returned as a raw string and is not deserialized.
        /// </summary>
        [Post("/v1/building/{buildingId}/users/unassignme")]
        Task<string> UnassignMeFromBuilding(long buildingId);

        [Get("/v1/building/{buildingId}/energy/{interval}")]
        Task<List<BuildingEnergyResponse>> GetEnergy(long buildingId, string interval);

        /// <summary>
        /// gdi is put into the path as given, and no building id is involved.
        /// </summary>
        [Post("/v1/user/assign/{gdi}")]
        Task AssignMeToBuilding(string gdi);

        [Get("/v1/building/{buildingId}/site")]
        Task<BuildingSite> GetBuildingSite(long buildingId);
    }
}
