/*
 * Loads and post-processes building data from the API service: logs, assigned and invited users,
 * the sites-and-buildings list, energy, time-series datapoints, latest device datapoints, and the
 * floors and rooms of a building's site tree. Most public methods forward to ApiService and then
 * filter, sort or merge the returned Result values, passing failures back unchanged.
 * GetSitesAndBuildingsAsync filters the site list, fetches each parent sensor in parallel, copies
 * its status flags down to devices, derives contract flags and then writes the list to the cache
 * provider. The period datapoint methods pick an hourly interval and a lookback, then collect one
 * parameter request per sensor, made one after another through an async enumerable that logs and
 * skips sensors that fail.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using LormeBex.Core.Common;
using LormeBex.Core.Service;
using LormeBex.Core.Service.Api;
using LormeBex.Core.Service.Api.Request;
using LormeBex.Core.Service.Api.Response;
using FluentResults;
using Serilog;

namespace LormeBex.Core.Repository
{
    /// <summary>
    /// ApiService, used by nearly every method, comes from the base constructor; the cache provider
    /// is written only by GetSitesAndBuildingsAsync.
    /// </summary>
    public class BuildingRepository : BaseRepository, IBuildingRepository
    {
        /// <summary>
        /// Format strings for ISO 8601 duration values sent as a request interval; GetHoursInterval
        /// fills the hour one, so 24 becomes "PT24h".
        /// </summary>
        private const string HOUR_INTERVAL_PLACEHODLER = "PT{0}h";
        private const string MINUTE_INTERVAL_PLACEHODLER = "PT{0}m";
        private const string SECOND_INTERVAL_PLACEHODLER = "PT{0}s";
        private const string DAY_INTERVAL_PLACEHODLER = "P{0}d";
        private readonly ICacheProvider _cacheProvider;

        public BuildingRepository(IApiService apiService, ICacheProvider cacheProvider) : base(apiService) =>
            _cacheProvider = cacheProvider;

        private
            Dictionary<string,
                List<Service.Api.Response.ParameterGroup
                >> parametersBySensor =
                new
                Dictionary<string,
                    List<Service.Api.Response.ParameterGroup>>();

        /// <summary>
        /// Fetches logs for every building in parallel over the default 60-day window, with
        /// pageSize logs per building, so the default of 1 yields at most one log per building
        /// before filtering. Buildings whose request fails are dropped without an error, so the
        /// result is always Ok; no ids gives an empty list.
        /// </summary>
        public async Task<Result<List<LogData>>> GetProminentLogsAsync(LogType type, int pageSize = 1, params int[] buildingIds)
        {
            List<LogData> logResults = new List<LogData>();
            // Task.WhenAll keeps argument order, so logs stay grouped by building in the order the
            // ids were passed.
            foreach (Result<List<LogData>> l in await Task.WhenAll(buildingIds.Select(async buildingId => await GetLogData(buildingId, type, pageSize: pageSize))))
            {
                if (l.IsSuccess)
                {
                    logResults.AddRange(l.Value);
                }
            }

            // Only logs that are neither acknowledged nor auto-healed are kept.
            return Result.Ok(logResults.Where(log => !log.Ack && !log.AutoHeal).ToList());
        }

        /// <summary>
        /// daysInPast is an offset from now, so the default -60 asks for the last 60 days up to the
        /// current moment.
        /// </summary>
        public async Task<Result<List<LogData>>> GetLogData(int buildingId, LogType type = LogType.All,
            int daysInPast = -60, int pageSize = 100)
        {

            var fromD = DateTime.Now.AddDays(daysInPast).ToUniversalTime();
            // Tagged as UTC so the "O" format used later writes the time with a trailing Z.
            var fromDate = new DateTime(fromD.Ticks, DateTimeKind.Utc);

            var toD = DateTime.Now.ToUniversalTime();
            var toDate = new DateTime(toD.Ticks, DateTimeKind.Utc);



            // Page is left at its default of 1, so only the first page of up to pageSize entries
            // is requested.
            return await GetLogData(buildingId, fromDate, toDate, type, pageSize: pageSize).ConfigureAwait(false);
        }
        /// <summary>
        /// Group assignments are removed in place before sorting; a failed result is returned
        /// untouched.
        /// </summary>
        public async Task<Result<List<AssignedUser>>> GetAssignedUsersAsync(long buildingId)
        {
            Result<List<AssignedUser>> result = await ApiService.GetAssignedUsersAsync(buildingId).ConfigureAwait(false);
            if (result.IsSuccess)
            {
                result.Value.RemoveAll(a => a.Type == AssignedUserType.Group);
                // Owners are moved to the front; the order among owners, and among non-owners, is
                // not defined.
                result.Value.Sort((a, b) => b.IsOwner.CompareTo(a.IsOwner));
            }
            return result;
        }
        
        /// <summary>
        /// Invitations are sorted oldest first by InvitationDate; a failed result is returned
        /// untouched.
        /// </summary>
        public async Task<Result<List<InvitedUser>>> GetInvitedUsersAsync(long buildingId)
        {
            Result<List<InvitedUser>> result = await ApiService.GetInvitedUsersAsync(buildingId).ConfigureAwait(false);
            if(result.IsSuccess)
            {
                result.Value.Sort((a, b) => DateTime.Compare(a.InvitationDate, b.InvitationDate));
            }
            return result;
        }

        /// <summary>
        /// Wraps the single address in a one-element list as a read-write invitation; the address
        /// is passed on as given.
        /// </summary>
        public Task<Result> InviteUserAsync(long buildingId, string email)
        {
            var list = new List<InviteUsersRequest>()
            {
                InviteUsersRequest.CreateReadWriteInvitationRequest(email)
            };
            return ApiService.InviteUserAsync(buildingId, list);
        }

        /// <summary>
        /// Sends only the new friendly name in the request body.
        /// </summary>
        public Task<Result> RenameBuildingAsync(long buildingId, string friendlyName)
        {
            var request = new RenameBuildingRequest {FriendlyName = friendlyName};

            return ApiService.RenameBuildingAsync(buildingId, request);
        }
        
        public Task<Result> ChangeBuildingDescriptionAsync(long buildingId, string description)
        {
            var request = new ChangeBuildingDescriptionRequest {Description = description};

            return ApiService.ChangeBuildingDescriptionAsync(buildingId, request);
        }

        /// <summary>
        /// Builds the user variant of the unassign request from the user id.
        /// </summary>
        public Task<Result> UnassignUserAsync(long buildingId, string userId)
        {
            UnassignUserOrGroupRequest request = UnassignUserOrGroupRequest.CreateUnassignUserRequest(userId);
            return ApiService.UnassignUserAsync(buildingId, request);
        }

        public Task<Result<string>> UnassignMeFromBuildingAsync(long buildingId) => ApiService.UnassignMeFromBuildingAsync(buildingId);

        public Task<Result> AssignMeToBuildingAsync(string gdi) => ApiService.AssignMeToBuildingAsync(gdi);

        /// <summary>
        /// The token is only checked before caching; the API calls themselves run to completion
        /// regardless.
        /// </summary>
        public async Task<Result<List<SitesAndBuildings>>> GetSitesAndBuildingsAsync(CancellationToken cancellationToken)
        {
            Result<List<SitesAndBuildings>> sitesAndBuildingsResult = await ApiService.GetSitesAndBuildingsAsync().ConfigureAwait(false);
            if (sitesAndBuildingsResult.IsSuccess)
            {
                // A site is dropped when it has no parent device, when the parent's
                // LatestDataPoints list exists but is empty, or when it has no smart comfort, no
                // legacy smart guard and no heating loops. A null LatestDataPoints does not drop
                // the site, since null == 0 is false.
                sitesAndBuildingsResult.Value.RemoveAll(a =>
                {
                    bool hasLinkedComponents = a.HasSmartComfort || a.IsLegacySmartGuardDevice || a.HeatingLoops.Count > 0;
                    return
                        a.ParentDevice == null
                        || a.ParentDevice.LatestDataPoints?.Count == 0
                        || !hasLinkedComponents;
                });

                List<SitesAndBuildings> sites = sitesAndBuildingsResult.Value;
                
                // ParentDevice is non-null here because of the filter above. The results array
                // lines up by index with sites, which the loop below relies on.
                Result<SensorInstance>[] sensorInstanceResponses = await Task.WhenAll(sites.Select(site => ApiService.GetSensorAsync(site.ParentDevice.UniqueId)));
                for (int i = 0; i < sites.Count; i++)
                {
                    SitesAndBuildings site = sites[i];
                    Result<SensorInstance> result = sensorInstanceResponses[i];
                    if (result.IsSuccess)
                    {
                        SensorInstance sensorInstance = result.Value;
                        
                        // Offline connectivity maps to an error and an Error exception status to a
                        // warning; flags are only ever set to true here, so a flag already true on
                        // the site stays true.
                        bool hasError = sensorInstance.ConnectivityStatus == ConnectionStatus.Offline;
                        bool hasWarning = sensorInstance.ExceptionStatus == ErrorStatus.Error;

                        if (hasError)
                        {
                            site.HasError = true;
                        }
                        
                        if (hasWarning)
                        {
                            site.HasWarning = true;
                        }
                    }
                    else
                    {
                        // On failure the site keeps the flags it was loaded with, and those are
                        // still copied to its devices below.
                        Logger.Error("Error retreiving sensor instance {SensorInstanceId} for building {BuildingName}", site.ParentDevice.UniqueId, site.Name);
                    }

                    // Legacy smart guard is checked first, so a site that is also smart comfort
                    // only updates its parent device; smart comfort updates HeatingLoopsAndRooms,
                    // and any other site updates HeatingLoops.
                    if (site.IsLegacySmartGuardDevice)
                    {
                        site.ParentDevice.HasWarning = site.HasWarning;
                        site.ParentDevice.HasError = site.HasError;
                    }
                    else if (site.HasSmartComfort)
                    {
                        foreach (Device device in site.HeatingLoopsAndRooms)
                        {
                            device.HasWarning = site.HasWarning;
                            device.HasError = site.HasError;
                        }
                    }
                    else
                    {
                        foreach (Device childDevice in site.HeatingLoops)
                        {
                            childDevice.HasWarning = site.HasWarning;
                            childDevice.HasError = site.HasError;
                        }
                    }
                }

                // A building that is none of the three kinds below keeps the HasContract value it
                // was loaded with.
                foreach (SitesAndBuildings building in sites)
                {
                    // Smart comfort always counts as contracted. Legacy smart guard takes the flag
                    // from its first device. Other smart guard buildings take it from the first
                    // device with no parent instance. If no such device exists, the flag is false.
                    if (building.HasSmartComfort)
                    {
                        building.HasContract = true;
                    }
                    else if (building.IsLegacySmartGuardDevice)
                    {
                        building.HasContract = building.Devices.FirstOrDefault()?.HasContract ?? false;
                    }
                    else if (building.HasSmartGuard)
                    {
                        // The master device is the first one whose ParentInstanceId is null or
                        // empty.
                        Device masterDevice = building.Devices.FirstOrDefault(a => a.ParentInstanceId.IsNullOrEmpty());
                        building.HasContract = masterDevice?.HasContract ?? false;
                    }
                }

                // A cancelled call still returns the processed list; only the cache write is
                // skipped.
                if (!cancellationToken.IsCancellationRequested)
                {
                    _cacheProvider.SetBuildings(sites);
                }
            }
            else
            {
                // Errors are reported through the app before the failed result is returned
                // unchanged.
                App.Instance.TrackError(sitesAndBuildingsResult.Errors);
            }

            return sitesAndBuildingsResult;
        }

        public async Task<Result<List<BuildingEnergyResponse>>> GetEnergy(long buildingId, ChartInterval interval)
        {
            return await ApiService.GetEnergy(buildingId, interval);
        }

       
        /// <summary>
        /// Each period method fixes a bucket size and a lookback in days: a year uses 720-hour
        /// buckets over 365 days, about 12 buckets.
        /// </summary>
        public async Task<Result<Dictionary<string, List<Datapoint>>>> GetDatapointsForAYear(DatapointType dataPointType,params string[] sensorIds) =>
           await GetSensorDatapoints(GetHoursInterval(720), -365, PastSegment.DAY,dataPointType,sensorIds).ConfigureAwait(false);

       

        /// <summary>
        /// A month uses 168-hour buckets over 30 days, a little over 4 buckets.
        /// </summary>
        public async Task<Result<Dictionary<string, List<Datapoint>>>> GetDatapointsForAMonth(DatapointType dataPointType, params string[] sensorIds) =>
           await GetSensorDatapoints(GetHoursInterval(168), -30, PastSegment.DAY,dataPointType,sensorIds).ConfigureAwait(false);

        /// <summary>
        /// A week uses 24-hour buckets over 21 days, giving about 21 daily values.
        /// </summary>
        public async Task<Result<Dictionary<string, List<Datapoint>>>> GetDatapointsForAWeek(DatapointType dataPointType, params string[] sensorIds) => 
            await GetSensorDatapoints(GetHoursInterval(24), -21, PastSegment.DAY,dataPointType, sensorIds).ConfigureAwait(false);

        /// <summary>
        /// A day uses 1-hour buckets over 3 days, giving about 72 hourly values.
        /// </summary>
        public async Task<Result<Dictionary<string, List<Datapoint>>>> GetDatapointsForADay(DatapointType dataPointType, params string[] sensorIds) => 
            await GetSensorDatapoints(GetHoursInterval(1), -3, PastSegment.DAY, dataPointType, sensorIds).ConfigureAwait(false);


        /// <summary>
        /// Both dates are written in the round-trip "O" format before being handed to the API along
        /// with type, page and page size.
        /// </summary>
        private async Task<Result<List<LogData>>> GetLogData(int buildingId,
            DateTime fromDate, DateTime toDate,
            LogType type = LogType.All, int page = 1, int pageSize = 100)
        {
            var from = fromDate.ToString("O");
            var to = toDate.ToString("O");
            return await ApiService.GetBuildingLog(buildingId, type, from, to, page, pageSize).ConfigureAwait(false);
        }

        private string GetHoursInterval(int hours) => string.Format(HOUR_INTERVAL_PLACEHODLER, hours);

        /// <summary>
        /// Sensors that fail are left out and the result is always Ok, so a missing key means that
        /// sensor did not load. Sensor ids must be distinct, since Dictionary.Add throws for a key
        /// already present.
        /// </summary>
        private async Task<Result<Dictionary<string, List<Datapoint>>>> GetSensorDatapoints(string interval,int valueInPast,PastSegment pastSegment,DatapointType datapointType,params string[] sensorIds)
        {
            var datapointRes = new Dictionary<string, List<Datapoint>>();
            await foreach (Tuple<string, List<Datapoint>> data in
                SensorParamDataAsyncEnumerable(interval, valueInPast,pastSegment,datapointType, sensorIds).ConfigureAwait(false))
            {
                datapointRes.Add(data.Item1, data.Item2);
            }

            return Result.Ok(datapointRes);
        }
        
        /// <summary>
        /// The window runs from valueInPast days or minutes before now up to now, both sent in "O"
        /// format; valueInPast is negative, so -30 with DAY means the last 30 days.
        /// </summary>
        private async Task<Result<List<Service.Api.Response.Datapoint>>> GetParametersDataAsync(string sensorId,string interval, int valueInPast,PastSegment pastSegment,DatapointType datapointType)
        {
            var to = DateTime.Now.ToUniversalTime();
            var toDate = new DateTime(to.Ticks, DateTimeKind.Utc);
            DateTime from;
          
            switch (pastSegment)
            {
                case PastSegment.DAY:
                    from = DateTime.Now.AddDays(valueInPast).ToUniversalTime();
                    break;
                case PastSegment.MINUTE:
                    from = DateTime.Now.AddMinutes(valueInPast).ToUniversalTime();
                    break;
                default:
                    from = DateTime.Now;
                    break;
            }
           
            ParametersRequest parametersRequest = new ParametersRequest { From = from.ToString("O"),To = toDate.ToString("O"), Interval = interval };
            // The parameter id sets are the same ones GetHeatingLoopDatapoints,
            // GetWarmWaterDatapoints and GetLegacyTemperatureDatapoints ask for; every type other
            // than the two energy types named here gets the three-id set.
            if (datapointType == DatapointType.HeatingLoopEnergyData)
            {
                parametersRequest.Parameters.Add(sensorId,new []{"52203","1001"});
            }
            else if (datapointType == DatapointType.HeaterEnergyData)
            {
                parametersRequest.Parameters.Add(sensorId,new []{"1156"});
            }
            else
            {
                parametersRequest.Parameters.Add(sensorId,new []{"1021","1009","1018"});
            }
            
            Result<List<Service.Api.Response.Datapoint>> result = await ApiService.GetParametersDataAsync(parametersRequest).ConfigureAwait(false);
            
            if (result.IsSuccess)
            {
               return result;
            }
            // The API's own errors are replaced by a single message naming the sensor.
            return Result.Fail<List<Service.Api.Response.Datapoint>>($"Datapoints for sensor id: {sensorId} are not loaded");
        }

        /// <summary>
        /// The ids are joined into one comma-separated string sent as a single array element, so
        /// "1001" and "52203" become ["1001,52203"].
        /// </summary>
        public async Task<Result<LatestDatapointList>> GetDeviceDatapoints(string deviceId, params string[] datapoints)
        {
            var datapointIds = string.Join(",", datapoints);
            return await ApiService.GetDeviceDatapoints(deviceId, new[] {datapointIds});
        }

        /// <summary>
        /// Requests run one at a time in argument order, each awaited before the next starts;
        /// failures are logged and skipped, so the consumer can receive fewer tuples than ids, and
        /// an empty array yields nothing.
        /// </summary>
        private async IAsyncEnumerable<Tuple<string, List<Datapoint>>> SensorParamDataAsyncEnumerable(string interval,int valueInPast,PastSegment pastSegment,DatapointType datapointType,params string[] sensorIds)
        {
            int i = 0;
            while (i < sensorIds.Length)
            {
                Result<List<Datapoint>> r = await GetParametersDataAsync(sensorIds[i], interval, valueInPast,pastSegment,datapointType).ConfigureAwait(false);

                if (r.IsSuccess)
                {
                    yield return Tuple.Create(sensorIds[i], r.Value);
                }
                else
                {
                    Logger.Error("Parameter data with sensor id: {SensorId} is not loaded. Datapoints returned: {DatapointResult}", sensorIds[i], r);
                }

                ++i;
            }
        }
        
        /// <summary>
        /// Asks for the same ids the heating loop energy query uses.
        /// </summary>
        public async Task<Result<LatestDatapointList>> GetHeatingLoopDatapoints(string heatingLoopId) =>
            await GetDeviceDatapoints(heatingLoopId, "1001", "52203");

        public async Task<Result<LatestDatapointList>> GetWarmWaterDatapoints(string heaterId) =>
            await GetDeviceDatapoints(heaterId, "1156");

        public async Task<Result<LatestDatapointList>> GetLegacyTemperatureDatapoints(string deviceId) =>
            await GetDeviceDatapoints(deviceId, "1018", "1009", "1021");

        /// <summary>
        /// Builds a map from floor name to the rooms found beneath that floor in the building's
        /// site tree.
        /// </summary>
        public async Task<Result<Dictionary<string,List<BuildingSite>>>> GetRooms(long buildingId)
        {
           Result<BuildingSite> site= await ApiService.GetBuildingSite(buildingId);
           Dictionary<string,List<BuildingSite>> floorsAndRooms=new Dictionary<string, List<BuildingSite>>();
           if (site.IsSuccess)
           {
             var floors=  GetFloors(site.Value);
             foreach (var floor in floors)
             {
                // Rooms not under any floor are not collected, and floors nested inside another
                // floor are not visited, because the floor walk stops at the first floor it
                // reaches.
                var listOfRooms= GetRooms(floor);
                // Floors are keyed by DisplayName; the rooms of floors with the same name go under
                // one key.
                if (floorsAndRooms.TryGetValue(floor.DisplayName, out var sameNameRooms))
                {
                    sameNameRooms.AddRange(listOfRooms);
                }
                else
                {
                    floorsAndRooms.Add(floor.DisplayName,listOfRooms);
                }
             }

            
           }

           // A failed site lookup is returned as failed, so the caller keeps the rooms it has.
           return site.IsSuccess ? Result.Ok(floorsAndRooms) : Result.Fail<Dictionary<string,List<BuildingSite>>>(site.Errors);
        }

        public async Task<Result<List<SensorInstance>>> GetAssignedDevicesForBuilding(int buildingId)
        {
            return await ApiService.GetAssignedDevicesForBuilding(buildingId);
        }

        /// <summary>
        /// Narrows the assigned devices to those whose sensor type matches the room sensor type id.
        /// </summary>
        public async Task<Result<List<SensorInstance>>> GetAssignedRoomDevicesForBuilding(int buildingId)
        {
            var sensorInstances=await ApiService.GetAssignedDevicesForBuilding(buildingId);
            if(sensorInstances.IsFailed)
            {
                // A failed lookup is returned as failed, so callers can tell it apart from a
                // building that has no room sensors.
                return sensorInstances;
            }
            return Result.Ok(sensorInstances.Value.Where(a=>a.SensorTypeId==Constants.RoomSensorTypeId).ToList());
        }

        /// <summary>
        /// Depth-first walk from the root that collects rooms in tree order; a null root gives an
        /// empty list.
        /// </summary>
        internal static List<BuildingSite> GetRooms(BuildingSite root)
        {
            var result = new List<BuildingSite>();
            TraverseForRooms(root, ref result);
            return result;
        }

        static void TraverseForRooms(BuildingSite node, ref List<BuildingSite> result)
        {
            // Null nodes and null child lists end the branch, so partial trees are walked without
            // failing.
            if (node == null) return;
            if (node.IsRoom)
            {
                result.Add(node);
                // Descent stops at a room, so any room nested inside another room is not
                // collected.
                return;
            }
            if (node.Children != null)
            {
                foreach (var child in node.Children)
                {
                    TraverseForRooms(child, ref result);
                }
            }
        }

        /// <summary>
        /// Same walk as GetRooms but collecting floors, again stopping at the first floor on each
        /// branch.
        /// </summary>
        internal static List<BuildingSite> GetFloors(BuildingSite root)
        {
            var result = new List<BuildingSite>();
            TraverseForFloors(root, ref result);
            return result;
        }

        static void TraverseForFloors(BuildingSite node, ref List<BuildingSite> result)
        {
            if (node == null) return;
            if (node.IsFloor)
            {
                result.Add(node);
                return;
            }
            if (node.Children != null)
            {
                foreach (var child in node.Children)
                {
                    TraverseForFloors(child, ref result);
                }
            }
        }
        

        /// <summary>
        /// Selects the parameter id set in GetParametersDataAsync; only the heating loop and heater
        /// energy types have their own set.
        /// </summary>
        public enum DatapointType
        {
            HomeEnergyData,
            HeatingCoolingEnergyData,
            CompleteEnergyData,
            HeatingLoopEnergyData,
            HeaterEnergyData,
        }
        
        /// <summary>
        /// Unit for valueInPast in GetParametersDataAsync: days or minutes back from now.
        /// </summary>
        public enum PastSegment
        {
            DAY,
            MINUTE
        }
    }
}
