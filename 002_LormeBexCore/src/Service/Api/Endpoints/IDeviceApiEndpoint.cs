using LormeBex.Core.Service.Api.Request;
using LormeBex.Core.Service.Api.Response;
using Refit;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LormeBex.Core.Service.Api.Endpoints
{
    /// <summary>
    /// Refit client for the cloud device API. Each method maps to one HTTP call, and every path is
    /// relative to the HttpClient base address.
    /// </summary>
    public interface IDeviceApiEndpoint
    {
        Task<List<SensorInstance>> GetAssignedDevicesForUser(string userId);

        /// <summary>
        /// The placeholders are filled from the same-named parameters. Both dates are passed as
        /// already formatted strings, so the caller picks the format the server expects.
        /// </summary>
        [Get("/v1/gdi/{fromdate}/{todate}/exceptions")]
        Task<List<ExceptionsCount>> GetExceptionsCount(string fromDate, string toDate);

        /// <summary>
        /// All five values go into the path, so pageSize and ack cannot be left out. ack is written
        /// as "True" or "False".
        /// </summary>
        [Get("/v1/gdi/{sensorId}/exceptions/{exceptionType}/{pageNumber}/{pageSize}/{ack}")]
        Task<SensorException> GetExceptions(string sensorId, int exceptionType, int pageNumber, int pageSize, bool ack);

        [Get("/v1/gdi/{sensorId}/parameters")]
        Task<List<Parameter>> GetParameters(string sensorId);

        [Get("/v1/gdi/sensortypes")]
        Task<List<SensorType>> GetAllDeviceTypes();

        [Get("/v1/gdi/{uniqueId}/details")]
        Task<SensorInstance> GetSensor(string uniqueId);


        /// <summary>
        /// Lists the actions one sensor offers. An entry from this list is what InvokeAction and
        /// InvokeScheduledAction send back.
        /// </summary>
        [Get("/v1/gdi/{sensorId}/actions")]
        Task<List<ActionResponse>> GetActions(string sensorId);

        /// <summary>
        /// The ActionRequest is serialized to JSON as the request body. The call only completes or
        /// throws, with nothing to read back.
        /// </summary>
        [Post("/v1/gdi/actions")]
        Task InvokeAction(ActionRequest action);

        /// <summary>
        /// Several actions are sent in one list body, and the response holds one scheduling result
        /// list for the batch.
        /// </summary>
        [Post("/v1/gdi/actions/scheduled/localtime")]
        Task<List<SchedulingActionResponse>> InvokeScheduledAction(List<ActionRequest> action);

        [Get("/v1/gdi/actions/scheduled")]
        Task<List<ScheduledActionResponse>> GetScheduledActions();

        /// <summary>
        /// The id is an int here, while RenameInstance takes a long.
        /// </summary>
        [Delete("/v1/gdi/actions/scheduled/{id}")]
        Task DeleteScheduledPlan(int id);
        /// <summary>
        /// Unlike most user-scoped calls, this one takes an int building id, while the building
        /// endpoints use long.
        /// </summary>
        [Get("/v1/gdi/building/{buildingId}")]
        Task<List<SensorInstance>> GetAssignedDevicesForBuilding(int buildingId);

        [Get("/v1/gdi/{sensorId}/additionalfields")]
        Task<List<SensorAdditionalFields>> GetAdditionalFields(string sensorId);

        /// <summary>
        /// datapoints goes into the query string as one value. Several datapoints have to be joined
        /// into that string by the caller. The flags are always sent as true.
        /// </summary>
        [Get("/v1/gdi/{deviceId}/datapoints/latest?data_points={datapoints}&include_actions=true&include_bookables=true")]
        Task<LatestDatapointList> GetDeviceDatapoints(string deviceId, string datapoints);


        /// <summary>
        /// This is the same path as GetDeviceDatapoints without a datapoint filter, so every latest
        /// datapoint is returned.
        /// </summary>
        [Get("/v1/gdi/{uniqueId}/datapoints/latest?include_actions=true&include_bookables=true")]
        Task<LatestDatapointList> GetLatestDataPointValues(string uniqueId);
        /// <summary>
        /// The newName=true flag is fixed in the query, and the new name travels in the JSON body.
        /// </summary>
        [Patch("/v1/gdi/{id}/name?newName=true")]
        Task RenameInstance(long id, RenameSensorInstanceRequest body);
    }
}
