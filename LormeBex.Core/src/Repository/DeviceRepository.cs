/*
 * Changes device settings through the API service. It looks up a device's actions, keeping each
 * device's list after its first successful fetch, and invokes those actions with values.
 * Operating-mode changes first delete the device's scheduled start and end actions. They then pick
 * the start and end action ids by whether the device is a heating loop, write timestamps or zeros
 * to those actions, and merge every call's result. The legacy path uses a single set-mode action
 * and can schedule a later return to normal, handing back the new schedule's id. The remaining
 * members forward straight to the API service.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using FluentResults;
using LormeBex.Core.Common;
using LormeBex.Core.Model;
using LormeBex.Core.Service.Api;
using LormeBex.Core.Service.Api.Request;
using LormeBex.Core.Service.Api.Response;

namespace LormeBex.Core.Repository
{
    public class DeviceRepository : BaseRepository, IDeviceRepository
    {
        /// <summary>
        /// Per-device cache of action lists keyed by device id, filled only by GetActions. Nothing
        /// in this class removes or refreshes an entry, so later changes to a device's actions are
        /// not seen. It is concurrent because the list overload of SetOperationMode can fill it
        /// from parallel calls.
        /// </summary>
        private readonly ConcurrentDictionary<string, List<ActionResponse>> actionsMap =
            new ConcurrentDictionary<string, List<ActionResponse>>();

        public DeviceRepository(IApiService apiService) : base(apiService)
        {
        }

        public async Task<Result> SetDatapointValueAsync(string deviceId, string datapointId,
            object datapointValue)
        {
            // The datapoint is matched by comparing the action's DataPointId, as text, with
            // datapointId, so the caller's string must have the same form ToString gives. A null
            // list from a failed fetch also ends in the not-found failure below.
            ActionResponse action = (await GetActions(deviceId)
                    .ConfigureAwait(false))
                ?.Find(ac => ac.DataPointId.ToString() == datapointId);

            if (action == null)
            {
                string reason = $"Action for datapoint {datapointId} wasn't found";
                Logger.Error(reason);
                return Result.Fail(reason);
            }

            return await ApiService.InvokeActionWithValue(action.Id, deviceId, datapointValue)
                .ConfigureAwait(false);
        }

        public Task<Result> RenameInstanceAsync(long id, string friendlyName)
        {
            // The same friendly name is sent as both the instance name and the app name.
            var renameRequest = new RenameSensorInstanceRequest
            {
                InstanceName = friendlyName,
                AppName = friendlyName
            };
            return ApiService.RenameSensorInstance(id, renameRequest);
        }

        public async Task<Result> SetOperationMode(OperatingMode mode, List<Device> devices,
            string startDate = null,
            string endDate = null)
        {
            // Select is lazy, so the per-device calls only start when WhenAll enumerates the
            // tasks, and they then run concurrently.
            IEnumerable<Task<Result>> tasks = devices.Select(dev => SetOperationMode(mode, dev, startDate, endDate));
            try
            {
                // The devices' results are merged, so one failed device fails the whole call; an
                // exception thrown by one of the calls reaches the catch.
                Result[] results = await Task.WhenAll(tasks);
                return Result.Merge(results);
            }
            catch
            {
                // Any exception, such as a FormatException from parsing a date, becomes this one
                // generic failure, and the other devices' results are dropped.
                return Result.Fail("SetOperation mode failed!");
            }
        }

        /// <summary>
        /// Scheduled actions are removed before new values are written, so a leftover schedule
        /// cannot later overwrite them. With both dates, AWAY writes the two timestamps and any
        /// other mode takes the scheduled branch. Without both dates, NORMAL writes zeros and every
        /// other mode, AWAY included, takes the last branch. Exceptions from parsing or from the
        /// API are not caught here.
        /// </summary>
        public async Task<Result> SetOperationMode(OperatingMode mode, Device device, string startDate = null,
            string endDate = null)
        {
            var deviceId = device.UniqueId;

            var startActionId = GetStartDateActionId(device);
            var endActionId = GetEndDateActionId(device);

            await DeleteScheduledActions(device);

            List<ActionResponse> actions = await GetActions(deviceId).ConfigureAwait(false);

            ActionResponse startDateAction = actions?.Find(ac => ac.Id == startActionId);
            ActionResponse endDateAction = actions?.Find(ac => ac.Id == endActionId);

            // Both actions must exist. A failed action fetch yields a null list and also ends
            // here.
            if (startDateAction == null || endDateAction == null)
            {
                return Result.Fail($"No actions for deviceId {deviceId}");
            }

            // The result of every call below is kept, and any failed one fails the mode change.
            var results = new List<ResultBase>();

            if (startDate != null && endDate != null)
            {
                if (mode == OperatingMode.AWAY)
                {
                    // Both dates must parse. Each is sent as Unix seconds in text, so a moment 90
                    // seconds after the epoch is sent as "90".
                    long startDateTimestamp = DateTimeOffset.Parse(startDate).ToUnixTimeSeconds();
                    long endDateTimestamp = DateTimeOffset.Parse(endDate).ToUnixTimeSeconds();

                    results.Add(await ApiService
                        .InvokeActionWithValue(startDateAction.Id, deviceId,
                            startDateTimestamp.ToString()).ConfigureAwait(false));
                    results.Add(await ApiService
                        .InvokeActionWithValue(endDateAction.Id, deviceId, endDateTimestamp.ToString())
                        .ConfigureAwait(false));
                }
                else // OperatingMode == OperatingMode.VACATION
                {
                    long endDateTimestamp = DateTimeOffset.Parse(endDate).ToUnixTimeSeconds();

                    // Fourth parameter "repeatTime" repeat action in specified time
                    // "repeatTime": "0 -> exactly once (now one)
                    //                1 -> every minute
                    //               60 -> every hour
                    //               2880 -> every two days
                    //               10080 -> every week
                    //               43829 -> every month
                    //               525948 -> every year"


                    // Cant use ToUniversalTime because we want the date to be on server but with local time. I know... it sucks
                    string endDateTimeString = DateTime.Parse(startDate).ToString("O");

                    // SCHEDULED ACTION
                    results.Add(await ApiService.InvokeScheduledActionWithDateAsync(startDateAction.Id, deviceId,
                        endDateTimeString, "0").ConfigureAwait(false));
                    results.Add(await ApiService.InvokeScheduledActionWithDateAsync(endDateAction.Id, deviceId,
                        endDateTimeString, "0").ConfigureAwait(false));

                    // Besides the two scheduled calls, the start action is set to 0 and the end
                    // action to the end timestamp right away.
                    results.Add(await ApiService.InvokeActionWithValue(startDateAction.Id, deviceId, 0.ToString())
                        .ConfigureAwait(false));
                    results.Add(await ApiService
                        .InvokeActionWithValue(endDateAction.Id, deviceId, endDateTimestamp.ToString())
                        .ConfigureAwait(false));
                }
            }
            else if (mode == OperatingMode.NORMAL)
            {
                // Reset operating mode basically deletes the away mode and sets it to normal.
                results.Add(await ApiService
                    .InvokeActionWithValue(startDateAction.Id, deviceId, 0.ToString())
                    .ConfigureAwait(false));
                results.Add(await ApiService
                    .InvokeActionWithValue(endDateAction.Id, deviceId, 0.ToString())
                    .ConfigureAwait(false));
            }
            else // OperatingMode == OperatingMode.DEVICEONLY
            {
                // DEVICEONLY mode uses no further parameter but uses start and endDate in order to push it in an identical way onto the backend.
                long nowTimestamp = DateTimeOffset.UtcNow.ToUnixTimeSeconds();

                // The largest int is sent as an end time far in the future, so this mode has no
                // practical end. Its start is the current UTC time.
                string longTime = int.MaxValue.ToString();

                results.Add(await ApiService
                    .InvokeActionWithValue(startDateAction.Id, deviceId, nowTimestamp.ToString())
                    .ConfigureAwait(false));
                results.Add(await ApiService
                    .InvokeActionWithValue(endDateAction.Id, deviceId, longTime)
                    .ConfigureAwait(false));
            }


            // The merged result fails if any collected call failed.
            return Result.Merge(results.ToArray());
        }

        /// <summary>
        /// For this device, removes the first scheduled entry found for the start id and the first
        /// found for the end id. If listing scheduled actions fails, nothing is deleted. Delete
        /// results are not checked, so this step never fails its caller.
        /// </summary>
        private async Task DeleteScheduledActions(Device device)
        {
            Result<List<ScheduledActionResponse>> scheduledActions = await ApiService.GetScheduledActions();

            var startActionId = GetStartDateActionId(device);
            var endActionId = GetEndDateActionId(device);

            if (scheduledActions.IsSuccess)
            {
                // Where is lazy, so this filter runs again for each FirstOrDefault below.
                var deviceScheduledActions =
                    scheduledActions.Value.Where(a => a.DeviceId == device.UniqueId);

                var scheduledStartDateActionId =
                    deviceScheduledActions.FirstOrDefault(a => a.ActionId == startActionId)?.Id;
                if (scheduledStartDateActionId != null)
                {
                    await ApiService.DeleteScheduledPlanAsync(scheduledStartDateActionId.Value);
                }

                var scheduledEndDateActionId = deviceScheduledActions.FirstOrDefault(a => a.ActionId == endActionId)
                    ?.Id;
                if (scheduledEndDateActionId != null)
                {
                    await ApiService.DeleteScheduledPlanAsync(scheduledEndDateActionId.Value);
                }
            }
        }

        /// <summary>
        /// Returns the id of the schedule it created, or int.MinValue when nothing was scheduled.
        /// An actionId other than int.MinValue names an earlier schedule to delete first, and that
        /// deletion's result is not checked.
        /// </summary>
        public async Task<Result<int>> SetLegacyOperationMode(OperatingMode mode, string deviceId,
            int sensorTypeId, string scheduledTime = null, int actionId = int.MinValue)
        {
            List<ActionResponse> actions = await GetActions(deviceId).ConfigureAwait(false);
            var action = actions?.Find(ac => ac.IsSetLegacyOperatingMode);

            if (action != null)
            {
                if (actionId != int.MinValue)
                {
                    await ApiService.DeleteScheduledPlanAsync(actionId).ConfigureAwait(false);
                }

                // With no time given, the requested mode is applied at once and nothing is
                // scheduled.
                if (scheduledTime.IsNullOrEmpty())
                {
                    Result invokeResult = await ApiService.InvokeActionAsync(action.Id, deviceId, sensorTypeId, mode)
                        .ConfigureAwait(false);
                    if (invokeResult.IsFailed)
                    {
                        return invokeResult.ToResult<int>();
                    }
                }
                else
                {
                    // With a time given, any mode other than NORMAL is applied now as REDUCED,
                    // whatever mode was passed. NORMAL is then scheduled for scheduledTime, so the
                    // device returns to normal at that time.
                    if (mode != OperatingMode.NORMAL)
                    {
                        Result reducedResult = await ApiService.InvokeActionAsync(action.Id, deviceId, sensorTypeId,
                            OperatingMode.REDUCED).ConfigureAwait(false);
                        if (reducedResult.IsFailed)
                        {
                            return reducedResult.ToResult<int>();
                        }
                    }

                    var scheduledActionResult = await ApiService.InvokeScheduledActionAsync(action.Id,
                        deviceId,
                        sensorTypeId, OperatingMode.NORMAL, scheduledTime).ConfigureAwait(false);
                    if (scheduledActionResult.IsSuccess)
                    {
                        Result<List<ScheduledActionResponse>> scheduledActionsResult = await GetScheduledActions()
                            .ConfigureAwait(false);
                        if (scheduledActionsResult.IsSuccess)
                        {
                            // The scheduling result carries no id, so the last listed future entry
                            // for this device is taken as the one just created. If none is found
                            // or listing fails, int.MinValue is returned even though scheduling
                            // succeeded.
                            ScheduledActionResponse lastSceduledAction = scheduledActionsResult.Value.FindLast(item =>
                                item.ExecutionDateTime > DateTimeOffset.Now &&
                                item.DeviceId == deviceId);
                            if (lastSceduledAction != null)
                            {
                                return Result.Ok(lastSceduledAction.Id);
                            }
                        }

                        return Result.Ok(int.MinValue);
                    }

                    // Only a failed scheduling gets here.
                    return scheduledActionResult.ToResult<int>();
                }

                return Result.Ok(int.MinValue);
            }

            return Result.Fail("No action with name SetOperatingMode");
        }

        public Task<Result<List<ScheduledActionResponse>>> GetScheduledActions()
        {
            return ApiService.GetScheduledActions();
        }

        public Task<Result<SensorInstance>> GetSensor(string uniqueId)
        {
            return ApiService.GetSensorAsync(uniqueId);
        }

        public Task<Result<LatestDatapointList>> GetLatestDataPointValues(string uniqueId)
        {
            return ApiService.GetLatestDataPointValues(uniqueId);
        }

        /// <summary>
        /// The start and end action ids differ between heating loops and other devices.
        /// SetOperationMode and DeleteScheduledActions use the same pair.
        /// </summary>
        private static string GetEndDateActionId(Device device)
        {
            if (!device.IsHeatingLoop)
            {
                return "6b7339ef-95e2-405b-b5bc-47ae97cdb377";
            }

            return "e1d23294-23c4-418b-b177-dd9d24cf2fc9";
        }

        private static string GetStartDateActionId(Device device)
        {
            if (!device.IsHeatingLoop)
            {
                return "1a227f96-2ffe-4248-a819-9a7ae7578666";
            }

            return "40fa82fa-cbcf-4410-848a-637a4f52d509";
        }

        /// <summary>
        /// Returns the cached list when present and otherwise fetches it. Only successful fetches
        /// are cached, and a failure returns null, which callers handle with ?.. TryAdd keeps the
        /// first list if two concurrent calls fetch the same device.
        /// </summary>
        private async Task<List<ActionResponse>> GetActions(string deviceId)
        {
            Logger.Information("GetAction called for device: {DeviceId}", deviceId);

            if (actionsMap.TryGetValue(deviceId, out List<ActionResponse> actions))
            {
                return actions;
            }

            Result<List<ActionResponse>> actionsResult =
                await ApiService.GetSensorActionsAsync(deviceId).ConfigureAwait(false);
            if (actionsResult.IsSuccess)
            {
                actionsMap.TryAdd(deviceId, actionsResult.Value);
                return actionsResult.Value;
            }

            return null;
        }
    }
}
