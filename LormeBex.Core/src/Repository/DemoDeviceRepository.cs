using FluentResults;
using LormeBex.Core.Model;
using LormeBex.Core.Service.Api;
using LormeBex.Core.Service.Api.Request;
using LormeBex.Core.Service.Api.Response;
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using LormeBex.Core.Service;

namespace LormeBex.Core.Repository
{
    public partial class DemoDeviceRepository : BaseRepository, IDeviceRepository
    {
        public DemoDeviceRepository(IApiService apiService) : base(apiService)
        {
        }

        /// <summary>
        /// Demo write: stores the value on the sample device, adding the datapoint when the device
        /// has none with that id, so the next read shows it. An unknown device fails, as a device
        /// without the action does.
        /// </summary>
        public Task<Result> SetDatapointValueAsync(string deviceId, string datapointId, object datapointValue)
        {
            var datapoints = DemoBuildingRepository.Devices.FirstOrDefault(a => a.UniqueId == deviceId)?.LatestDataPoints;
            if (datapoints == null)
            {
                return Task.FromResult(Result.Fail($"Action for datapoint {datapointId} wasn't found"));
            }

            var datapoint = datapoints.Find(a => a.DataPointId == datapointId);
            if (datapoint == null)
            {
                datapoint = new LatestDataPoint { DataPointId = datapointId };
                datapoints.Add(datapoint);
            }

            datapoint.Value = Convert.ToString(datapointValue, CultureInfo.InvariantCulture);
            datapoint.RequestedValue = null;
            return Task.FromResult(Result.Ok());
        }
    }
}
