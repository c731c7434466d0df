using FluentResults;
using LormeBex.Core.Common;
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
    /// The rest of the demo device repository, working on the devices of the sample buildings.
    /// The demo has no scheduler: modes and dates are stored on the devices at once.
    /// </summary>
    public partial class DemoDeviceRepository
    {
        /// <summary>
        /// Stores the mode in the legacy operating mode datapoint with the values a legacy device
        /// reports. A timed request is stored as REDUCED, and no scheduled plan id comes back.
        /// </summary>
        public async Task<Result<int>> SetLegacyOperationMode(OperatingMode mode, string deviceId, int sensorTypeId, string scheduledTime = null, int actionId = int.MinValue)
        {
            var normal = mode == OperatingMode.NORMAL && scheduledTime.IsNullOrEmpty();
            var value = sensorTypeId == 1003 ? (normal ? "19" : "15") : sensorTypeId == 1002 || sensorTypeId == 1004 ? (normal ? "2" : "0") : (normal ? "1" : "0");

            var result = await SetDatapointValueAsync(deviceId, "103", value);
            return result.IsSuccess ? Result.Ok(int.MinValue) : Result.Fail<int>(result.Errors);
        }

        /// <summary>
        /// Writes the away window into the device's start and end datapoints, which
        /// Device.OperatingMode reads: both dates give that window, NORMAL clears it, and any
        /// other mode without dates starts now with no end.
        /// </summary>
        public async Task<Result> SetOperationMode(OperatingMode mode, Device device, string startDate = null, string endDate = null)
        {
            string start = "0";
            string end = "0";

            if (startDate != null && endDate != null)
            {
                start = DateTimeOffset.Parse(startDate).ToUnixTimeSeconds().ToString();
                end = DateTimeOffset.Parse(endDate).ToUnixTimeSeconds().ToString();
            }
            else if (mode != OperatingMode.NORMAL)
            {
                start = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
                end = int.MaxValue.ToString();
            }

            var result = await SetDatapointValueAsync(device.UniqueId, device.IsHeatingLoop ? "5226" : "2401", start);
            if (result.IsFailed)
            {
                return result;
            }

            return await SetDatapointValueAsync(device.UniqueId, device.IsHeatingLoop ? "5227" : "2402", end);
        }

        public async Task<Result> SetOperationMode(OperatingMode mode, List<Device> devices, string startDate = null, string endDate = null)
        {
            foreach (var device in devices)
            {
                await SetOperationMode(mode, device, startDate, endDate);
            }

            return Result.Ok();
        }

        public Task<Result<List<ScheduledActionResponse>>> GetScheduledActions()
        {
            return Task.FromResult(Result.Ok(new List<ScheduledActionResponse>()));
        }

        public Task<Result<SensorInstance>> GetSensor(string uniqueId)
        {
            var sensor = DemoBuildingRepository.SensorInstances.FirstOrDefault(a => a.UniqueId == uniqueId);
            if (sensor == null)
            {
                return Task.FromResult(Result.Fail<SensorInstance>($"Sensor {uniqueId} not found"));
            }

            return Task.FromResult(Result.Ok(sensor));
        }

        public Task<Result<LatestDatapointList>> GetLatestDataPointValues(string uniqueId)
        {
            var device = DemoBuildingRepository.Devices.FirstOrDefault(a => a.UniqueId == uniqueId);
            if (device == null)
            {
                return Task.FromResult(Result.Fail<LatestDatapointList>($"Sensor {uniqueId} not found"));
            }

            return Task.FromResult(Result.Ok(device.LatestDataPoints));
        }

        public Task<Result> RenameInstanceAsync(long id, string friendlyName)
        {
            var device = DemoBuildingRepository.Devices.FirstOrDefault(a => a.Id == id);
            if (device == null)
            {
                return Task.FromResult(Result.Fail($"Sensor instance {id} not found"));
            }

            device.InstanceName = friendlyName;
            return Task.FromResult(Result.Ok());
        }
    }
}
