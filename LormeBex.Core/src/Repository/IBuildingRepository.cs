/*
 * Async access to building data: logs, energy, sites and buildings, assigned and invited users,
 * rooms, and datapoint series. Each call returns a FluentResults Result, which carries errors
 * alongside or instead of the value. Building ids are int in some calls and long in others, so
 * callers may need to convert.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using FluentResults;
using LormeBex.Core.Service.Api.Request;
using LormeBex.Core.Service.Api.Response;

namespace LormeBex.Core.Repository
{
    public interface IBuildingRepository
    {
        /// <summary>
        /// Defaults to all log types, a daysInPast value of -60 (a negative offset), and pages of
        /// 100 entries.
        /// </summary>
        Task<Result<List<LogData>>> GetLogData(int buildingId, LogType type = LogType.All, int daysInPast = -60, int pageSize = 100);
        Task<Result<List<BuildingEnergyResponse>>> GetEnergy(long buildingId, ChartInterval interval);
        Task<Result<List<SitesAndBuildings>>> GetSitesAndBuildingsAsync(CancellationToken cancellationToken = default);
        /// <summary>
        /// Because buildingIds is a params array, it can be passed as a list or left empty.
        /// pageSize defaults to 1.
        /// </summary>
        Task<Result<List<LogData>>> GetProminentLogsAsync(LogType type, int pageSize = 1, params int[] buildingIds);
        Task<Result<List<AssignedUser>>> GetAssignedUsersAsync(long buildingId);
        Task<Result<List<InvitedUser>>> GetInvitedUsersAsync(long buildingId);
        Task<Result<Dictionary<string, List<BuildingSite>>>> GetRooms(long buildingId);
        Task<Result> InviteUserAsync(long buildingId, string email);
        Task<Result> RenameBuildingAsync(long buildingId, string friendlyName);
        Task<Result> ChangeBuildingDescriptionAsync(long buildingId, string description);
        Task<Result> UnassignUserAsync(long buildingId, string userId);
        /// <summary>
        /// Unlike the other unassign call, this one returns a string value on success.
        /// </summary>
        Task<Result<string>> UnassignMeFromBuildingAsync(long buildingId);
        /// <summary>
        /// Takes a string identifier instead of a numeric building id.
        /// </summary>
        Task<Result> AssignMeToBuildingAsync(string gdi);
        Task<Result<LatestDatapointList>> GetLegacyTemperatureDatapoints(string deviceId);
        Task<Result<LatestDatapointList>> GetHeatingLoopDatapoints(string heatingLoopId);
        Task<Result<LatestDatapointList>> GetWarmWaterDatapoints(string heaterId);

        /// <summary>
        /// DatapointType is nested in the BuildingRepository class. The result maps each key to its
        /// list of datapoints, and several sensor ids can be requested at once.
        /// </summary>
        Task<Result<Dictionary<string, List<Datapoint>>>> GetDatapointsForAYear(BuildingRepository.DatapointType datapointType, params string[] sensorIds);
        Task<Result< Dictionary<string, List<Datapoint>>>> GetDatapointsForAMonth(BuildingRepository.DatapointType datapointType, params string[] sensorIds);
        Task<Result< Dictionary<string, List<Datapoint>>>> GetDatapointsForAWeek(BuildingRepository.DatapointType datapointType, params string[] sensorIds);
        Task<Result<Dictionary<string, List<Datapoint>>>> GetDatapointsForADay(BuildingRepository.DatapointType datapointType, params string[] sensorIds);
        /// <summary>
        /// Takes an int building id, unlike GetEnergy and the user calls, which take long.
        /// </summary>
        Task<Result<List<SensorInstance>>> GetAssignedDevicesForBuilding(int buildingId);
        Task<Result<List<SensorInstance>>> GetAssignedRoomDevicesForBuilding(int buildingId);
    }
}
