/*
 * Device operations: change operating mode for one device, for a list of devices, or in the legacy
 * form; read scheduled actions, sensors and latest datapoints; write datapoint values; and rename
 * instances.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using FluentResults;
using LormeBex.Core.Model;
using LormeBex.Core.Service.Api.Response;

namespace LormeBex.Core.Repository
{
    public interface IDeviceRepository
    {
        /// <summary>
        /// When omitted, scheduledTime is null and actionId is int.MinValue. An int comes back on
        /// success.
        /// </summary>
        Task<Result<int>> SetLegacyOperationMode(OperatingMode mode, string deviceId, int sensorTypeId, string scheduledTime = null, int actionId = int.MinValue);
        /// <summary>
        /// Start and end dates are passed as strings; both may be left null.
        /// </summary>
        Task<Result> SetOperationMode(OperatingMode mode, Device device, string startDate = null, string endDate = null);
        Task<Result> SetOperationMode(OperatingMode mode, List<Device> devices, string startDate = null, string endDate = null);
        Task<Result<List<ScheduledActionResponse>>> GetScheduledActions();
        Task<Result<SensorInstance>> GetSensor(string uniqueId);
        Task<Result<LatestDatapointList>> GetLatestDataPointValues(string uniqueId);
        /// <summary>
        /// The value is typed object, so any type can be passed to the write.
        /// </summary>
        Task<Result> SetDatapointValueAsync(string deviceId, string datapointId, object datapointValue);
        Task<Result> RenameInstanceAsync(long id, string friendlyName);
    }
}
