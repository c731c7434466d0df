using FluentResults;
using LormeBex.Core.Model;
using LormeBex.Core.Service.Api;
using LormeBex.Core.Service.Api.Request;
using LormeBex.Core.Service.Api.Response;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LormeBex.Core.Service;

namespace LormeBex.Core.Repository
{
    /// <summary>
    /// The rest of the demo building repository. Changes are made on the static sample buildings,
    /// so the next read shows them; the demo keeps no logs, energy history, rooms or users.
    /// </summary>
    public partial class DemoBuildingRepository
    {
        private static readonly Dictionary<long, List<InvitedUser>> invitedUsers = new();

        private static readonly List<string> assignedGdis = new();

        /// <summary>
        /// The devices of all sample buildings; DemoDeviceRepository reads and writes these.
        /// </summary>
        internal static IEnumerable<Device> Devices => buildings.SelectMany(a => a.Devices);

        public Task<Result<List<LogData>>> GetLogData(int buildingId, LogType type = LogType.All, int daysInPast = -60, int pageSize = 100)
        {
            return Task.FromResult(Result.Ok(new List<LogData>()));
        }

        public Task<Result<List<BuildingEnergyResponse>>> GetEnergy(long buildingId, ChartInterval interval)
        {
            return Task.FromResult(Result.Ok(new List<BuildingEnergyResponse>()));
        }

        public Task<Result<List<LogData>>> GetProminentLogsAsync(LogType type, int pageSize = 1, params int[] buildingIds)
        {
            return Task.FromResult(Result.Ok(new List<LogData>()));
        }

        public Task<Result<List<AssignedUser>>> GetAssignedUsersAsync(long buildingId)
        {
            return Task.FromResult(Result.Ok(new List<AssignedUser>()));
        }

        public Task<Result<List<InvitedUser>>> GetInvitedUsersAsync(long buildingId)
        {
            return Task.FromResult(Result.Ok(invitedUsers.TryGetValue(buildingId, out var users) ? users.ToList() : new List<InvitedUser>()));
        }

        /// <summary>
        /// The sample buildings have no SmartComfort, so there are no floors or rooms.
        /// </summary>
        public Task<Result<Dictionary<string, List<BuildingSite>>>> GetRooms(long buildingId)
        {
            return Task.FromResult(Result.Ok(new Dictionary<string, List<BuildingSite>>()));
        }

        public Task<Result> InviteUserAsync(long buildingId, string email)
        {
            if (!invitedUsers.ContainsKey(buildingId))
            {
                invitedUsers[buildingId] = new List<InvitedUser>();
            }

            invitedUsers[buildingId].Add(new InvitedUser { Email = email, InvitationDate = DateTime.Now });
            return Task.FromResult(Result.Ok());
        }

        public Task<Result> RenameBuildingAsync(long buildingId, string friendlyName)
        {
            var building = buildings.Find(a => a.Id == buildingId);
            if (building == null)
            {
                return Task.FromResult(Result.Fail($"Building with id = {buildingId} not found"));
            }

            building.FriendlyName = friendlyName;
            building.Name = friendlyName;
            return Task.FromResult(Result.Ok());
        }

        public Task<Result> ChangeBuildingDescriptionAsync(long buildingId, string description)
        {
            var building = buildings.Find(a => a.Id == buildingId);
            if (building == null)
            {
                return Task.FromResult(Result.Fail($"Building with id = {buildingId} not found"));
            }

            building.Description = description;
            return Task.FromResult(Result.Ok());
        }

        /// <summary>
        /// No demo building has other users, so there is nobody to remove.
        /// </summary>
        public Task<Result> UnassignUserAsync(long buildingId, string userId)
        {
            return Task.FromResult(Result.Ok());
        }

        public Task<Result<string>> UnassignMeFromBuildingAsync(long buildingId)
        {
            if (buildings.RemoveAll(a => a.Id == buildingId) == 0)
            {
                return Task.FromResult(Result.Fail<string>($"Building with id = {buildingId} not found"));
            }

            return Task.FromResult(Result.Ok(string.Empty));
        }

        /// <summary>
        /// The demo has no further buildings to hand out: a gdi is taken once, and a gdi of a
        /// sample device or one taken before counts as already assigned.
        /// </summary>
        public Task<Result> AssignMeToBuildingAsync(string gdi)
        {
            if (assignedGdis.Contains(gdi) || Devices.Any(a => a.UniqueId == gdi))
            {
                return Task.FromResult(Result.Fail($"{gdi} is already assigned"));
            }

            assignedGdis.Add(gdi);
            return Task.FromResult(Result.Ok());
        }

        public Task<Result<LatestDatapointList>> GetLegacyTemperatureDatapoints(string deviceId)
        {
            return GetDeviceDatapoints(deviceId, "1018", "1009", "1021");
        }

        public Task<Result<LatestDatapointList>> GetHeatingLoopDatapoints(string heatingLoopId)
        {
            return GetDeviceDatapoints(heatingLoopId, "1001", "52203");
        }

        public Task<Result<LatestDatapointList>> GetWarmWaterDatapoints(string heaterId)
        {
            return GetDeviceDatapoints(heaterId, "1156");
        }

        /// <summary>
        /// The demo keeps no history, so each period has no datapoints for any sensor.
        /// </summary>
        public Task<Result<Dictionary<string, List<Datapoint>>>> GetDatapointsForAYear(BuildingRepository.DatapointType datapointType, params string[] sensorIds)
        {
            return Task.FromResult(Result.Ok(new Dictionary<string, List<Datapoint>>()));
        }

        public Task<Result<Dictionary<string, List<Datapoint>>>> GetDatapointsForAMonth(BuildingRepository.DatapointType datapointType, params string[] sensorIds)
        {
            return Task.FromResult(Result.Ok(new Dictionary<string, List<Datapoint>>()));
        }

        public Task<Result<Dictionary<string, List<Datapoint>>>> GetDatapointsForAWeek(BuildingRepository.DatapointType datapointType, params string[] sensorIds)
        {
            return Task.FromResult(Result.Ok(new Dictionary<string, List<Datapoint>>()));
        }

        public Task<Result<Dictionary<string, List<Datapoint>>>> GetDatapointsForADay(BuildingRepository.DatapointType datapointType, params string[] sensorIds)
        {
            return Task.FromResult(Result.Ok(new Dictionary<string, List<Datapoint>>()));
        }

        public Task<Result<List<SensorInstance>>> GetAssignedDevicesForBuilding(int buildingId)
        {
            return Task.FromResult(Result.Ok(SensorInstances.Where(a => a.BuildingId == buildingId).ToList()));
        }

        public async Task<Result<List<SensorInstance>>> GetAssignedRoomDevicesForBuilding(int buildingId)
        {
            var sensorInstances = await GetAssignedDevicesForBuilding(buildingId);
            return Result.Ok(sensorInstances.Value.Where(a => a.SensorTypeId == Constants.RoomSensorTypeId).ToList());
        }

        /// <summary>
        /// One sensor instance per sample device; a building marked with an error reports its
        /// devices offline, the way BuildingRepository reads an error.
        /// </summary>
        internal static IEnumerable<SensorInstance> SensorInstances => buildings.SelectMany(building => building.Devices.Select(device => new SensorInstance
        {
            Id = (int)device.Id,
            SensorTypeId = device.SensorTypeId,
            UniqueId = device.UniqueId,
            BuildingId = building.Id,
            ConnectivityStatus = building.HasError ? ConnectionStatus.Offline : ConnectionStatus.Online
        }));

        /// <summary>
        /// The device's stored values of the given datapoints; a device without them gives an
        /// empty list.
        /// </summary>
        private static Task<Result<LatestDatapointList>> GetDeviceDatapoints(string deviceId, params string[] datapoints)
        {
            var result = new LatestDatapointList();
            result.AddRange(Devices.Where(a => a.UniqueId == deviceId).SelectMany(a => a.LatestDataPoints).Where(a => datapoints.Contains(a.DataPointId)));
            return Task.FromResult(Result.Ok(result));
        }
    }
}
